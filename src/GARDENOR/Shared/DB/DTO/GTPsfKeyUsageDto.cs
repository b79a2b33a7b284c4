/*
 * Holds one key usage entry for a user and raises change notifications for its editable
 * properties. Equality and hashing rest only on KeyId, so instances from different users or types
 * with the same key count as equal. When ChangeSetting receives the Active property name, the
 * current Active value is written through a new GTCreoDatabase. Type picks the target: Project
 * goes to the project calls and every other value goes to the group calls.
 */
using System;
using CreoApp.Database;
using PostSharp.Patterns.Model;
using Shared.DB.Enums;
using Shared.Extensions;
using Shared.ViewModel;

namespace GARDENOR.Shared.DB.DTO
{
    [NotifyPropertyChanged(ExcludeExplicitProperties = true)]
    public class GTPsfKeyUsageDto : GTBindableBaseNoValidation, IEquatable<GTPsfKeyUsageDto>
    {
        #region fields
        private bool _active;
        private string _comment;
        private string _displayName;
        private string _psfKey;
        private int _sortPos;

        #endregion

        #region properties

        /// <summary>
        /// Writes the backing fields directly instead of using the setters, so building an instance
        /// raises no OnPropertyChanged calls.
        /// </summary>
        public GTPsfKeyUsageDto(long userId, long keyId, string displayName, string comment, string psfKey, int sortPos, bool active,
            GTAccessGroupType type)
        {
            UserId = userId;
            KeyId = keyId;
            _displayName = displayName;
            _comment = comment;
            _psfKey = psfKey;
            _sortPos = sortPos;
            _active = active;
            Type = type;
        }

        public bool Active
        {
            get => _active;
            set
            {
                _active = value;
                OnPropertyChanged(nameof(Active));
            }
        }

        public string Comment
        {
            get => _comment;
            set
            {
                _comment = value;
                OnPropertyChanged(nameof(Comment));
            }
        }

        public string DisplayName
        {
            get => _displayName;
            set
            {
                _displayName = value;
                OnPropertyChanged(nameof(DisplayName));
            }
        }

        public long KeyId { get; set; }

        public string PsfKey
        {
            get => _psfKey;
            set
            {
                _psfKey = value;
                OnPropertyChanged(nameof(PsfKey));
            }
        }

        public int SortPos
        {
            get => _sortPos;
            set
            {
                _sortPos = value;
                OnPropertyChanged(nameof(SortPos));
            }
        }

        public GTAccessGroupType Type { get; set; }
        /// <summary>
        /// Example: DisplayName "Main" with Comment "old" gives "Main - old"; when
        /// Comment.IsEmpty() is true, only "Main" is shown.
        /// </summary>
        public string UserDisplayName => Comment.IsEmpty() ? DisplayName : $"{DisplayName} - {Comment}";
        public long UserId { get; set; }

        #endregion

        #region public and overriden methods

        /// <summary>
        /// Compares KeyId alone, so UserId, Type, Active and the text fields do not affect
        /// equality.
        /// </summary>
        public bool Equals(GTPsfKeyUsageDto other)
        {
            if (other is null) return false;
            if (ReferenceEquals(this, other)) return true;
            return KeyId == other.KeyId;
        }

        /// <summary>
        /// Reacts only to the name of Active and ignores changes to every other property.
        /// </summary>
        protected override void ChangeSetting(string propertyName)
        {
            if (string.Equals(propertyName, nameof(Active)))
            {
                if (Type == GTAccessGroupType.Project)
                    AddToProject();
                else
                    AddToGroup();
            }
        }

        public override bool Equals(object obj)
        {
            switch (obj)
            {
                case null:
                    return false;
                case var _ when ReferenceEquals(this, obj):
                    return true;
                // Requires an exact runtime type match, so an instance of a derived type never
                // equals one of this type here.
                case var _ when obj.GetType() != GetType():
                    return false;
                default:
                    return Equals((GTPsfKeyUsageDto)obj);
            }
        }

        /// <summary>
        /// Uses only KeyId, which keeps equal objects on equal hashes; unchecked lets the int
        /// addition wrap instead of throwing on overflow.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                return (-868091319 + KeyId.GetHashCode());
            }
        }

        /// <summary>
        /// Reads Active at call time: true adds this DTO to the group, false removes it, each
        /// through a new GTCreoDatabase.
        /// </summary>
        private void AddToGroup()
        {
            if (Active)
                new GTCreoDatabase().AddPsfToGroup(this);
            else
                new GTCreoDatabase().RemovePsfFromGroup(this);
        }

        /// <summary>
        /// Same pattern as AddToGroup, but uses the project add and remove calls.
        /// </summary>
        private void AddToProject()
        {
            if (Active)
                new GTCreoDatabase().AddPsfToProject(this);
            else
                new GTCreoDatabase().RemovePsfFromProject(this);
        }

        #endregion
    }
}
