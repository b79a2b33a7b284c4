/*
 * Holds one group's name, comment, lock flag, environment id, id, type and unit type for binding,
 * and writes edits of unit groups to the database. Each ChangeSetting call goes to Save, which
 * Copy suppresses while it assigns fields from another group or resets them to defaults.
 */
using PostSharp.Patterns.Model;
using Shared.Messages;
using Shared.Messages.Impl;
using System;
using Newtonsoft.Json;
using Shared.DB.DTO;
using Shared.Enums.SUT;
using Shared.ViewModel;

namespace GARDENOR.Shared.DB.DTO
{
    [NotifyPropertyChanged(ExcludeExplicitProperties = true)]
    public class GTSimpleGroupDto : GTBindableBaseNoValidation
    {
        private bool _doNotSave;
        private long? _systemEnvId;

        public GTSimpleGroupDto(string name, string comment, GTYesNo locked, long? systemEnvId, long id, GTGroupType type, string unitTyp)
        {
            Name = name;
            Comment = comment;
            // Only GTYesNo.Yes yields true; every other value gives false.
            Locked = locked == GTYesNo.Yes;
            _systemEnvId = systemEnvId;
            Id = id;
            Type = type;
            UnitTyp = unitTyp;
        }

        public string Comment { get; set; }
        public long Id { get; set; }
        public bool Locked { get; set; }
        public string Name { get; set; }

        public long SystemEnvId
        {
            // A null backing id reads as 1, so a group built with systemEnvId null reports 1.
            get => _systemEnvId ?? 1;
            set => SetProperty(ref _systemEnvId, value);
        }

        public GTGroupType Type { get; set; }
        public string UnitTyp { get; set; }

        protected override void ChangeSetting(string propertyName)
        {
            Save(null, null);
        }

        public void Copy(GTSimpleGroupDto g, GTGroupType t)
        {
            // While this flag is set, any Save reached during the assignments below returns early
            // instead of writing a half-copied group.
            _doNotSave = true;
            if (g == null)
            {
                SetToDefault();
                Type = t;
            }
            else
            {
                Name = g.Name;
                Comment = g.Comment;
                Locked = g.Locked;
                SystemEnvId = g.SystemEnvId;
                Id = g.Id;
                Type = g.Type;
            }

            _doNotSave = false;
        }

        private void Save(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (_doNotSave)
            {
                return;
            }

            // Only unit groups are persisted; other types change in memory only.
            if (Type != GTGroupType.Unit)
            {
                return;
            }

            var g = SutDbContext.Db.GetUnitGroup(Id);
            // The bool is turned back into GTYesNo by casting 1 or 0.
            g.BlnLocked = (GTYesNo)(Locked ? 1 : 0);
            g.TxtComment = Comment;
            g.TxtUnitName = Name;
            g.UnitTyp = UnitTyp;
            SutDbContext.Db.SaveUnitGroup(g);
            // Sent only after the database save, carrying this instance.
            GTMessenger.Send(new GTConfigGroupChangedMessage(this));
        }

        private void SetToDefault()
        {
            Name = "";
            Comment = "";
            Locked = false;
            SystemEnvId = 1;
            Id = 0;
            Type = GTGroupType.User;
        }
    }
}
