/*
 * Holds a project detail that also carries validation results: counts, default values and error
 * entries. The constructor copies these from a project options info object into plain properties.
 * The PostSharp aspect adds change notification to those properties.
 */
using PostSharp.Patterns.Model;
using PostSharp.Patterns.Threading;
using System.Collections.Generic;

namespace GARDENOR.Shared.DApp.Creo.Definitions.ConfigValidation.ViewModel
{
    /// <summary>
    /// The aspect raises PropertyChanged whenever a property here is set, including later
    /// assignments made after construction.
    /// </summary>
    [NotifyPropertyChanged]
    public class GTConfigProDetail : GTProjectDetail

    {
        #region Template Properties
         
        private int countDef;
        /// <summary>
        /// Nothing ties this count to the size of DefaultValues; each is set independently.
        /// </summary>
        public int DefaultCount
        {
            get { return countDef; }
            set { countDef = value; }
        }

        private List<string> defaultValues;
        public List<string> DefaultValues
        {
            get { return defaultValues; }
            set { defaultValues = value; }
        }

        private int countError;
        public int Errors
        {
            get { return countError; }
            set { countError = value; }
        }

        /// <summary>
        /// ErrorsKey and ErrorsValue are stored as separate lists, and nothing here checks that
        /// their lengths match.
        /// </summary>
        private List<string> errorKey;
        public List<string> ErrorsKey
        {
            get { return errorKey; }
            set { errorKey = value; }
        }

        private List<string> errorValue;
        public List<string> ErrorsValue
        {
            get { return errorValue; }
            set { errorValue = value; }
        }

        private int lineCount;
        public int Lines
        {
            get { return lineCount; }
            set { lineCount = value; }
        }

        private int mapKeyCount;
        public int MapKeyCount
        {
            get { return mapKeyCount; }
            set { mapKeyCount = value; }
        }

        private int protkDatEntry;
        public int ProtkDatEntries
        {
            get { return protkDatEntry; }
            set { protkDatEntry = value; }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// The base constructor runs first. The info argument must not be null, because its first
        /// dereference throws.
        /// </summary>
        public GTConfigProDetail(string path, GTDetailLocation location, GTDetailType type, bool used, GARDENOR.Shared.DApp.ViewModel.GTProjectOptionsInfo info)
            : base(path, location, type, used)
        {
            DefaultCount = info.DefaultCount;
            DefaultValues = info.DefaultValues;
            Errors = info.ErrorCount;
            ErrorsKey = info.ErrorsKey;
            ErrorsValue = info.ErrorsValue;
            Lines = info.LineCount;
            MapKeyCount = info.MapKeyCount;
            // ProtkDatEntries is filled from info.ToolkitCount, not from a property of matching
            // name.
            ProtkDatEntries = info.ToolkitCount;
        }
        #endregion

    }

}
