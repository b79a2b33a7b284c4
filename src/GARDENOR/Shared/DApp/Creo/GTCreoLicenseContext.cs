/*
 * License context for the gardenor_creo feature whose education check passes by default. Once
 * InitEducationMode is called with a license entry, the check accepts that entry only when the app
 * is not in education state, or when the entry's name part consists of listed education licenses.
 */
using Shared.AppStatus;
using Shared.Extensions;
using Shared.License;
using System.Linq;

namespace GARDENOR.Shared.DApp.Creo
{
    public class GTCreoLicenseContext : GTAbstractLicenseContext
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="GTCreoLicenseContext" /> class.
        /// </summary>
        public GTCreoLicenseContext()
        {
            CheckEducationFunction = () => true;
        }

        public override string GetFeature()
        {
            return "gardenor_creo";
        }

        private static readonly string[] ValidEduLicenses = {
            "PROE_EssentialsMHome", "CREOPMA_SchoolSTD1", "CREOPMA_SchoolSTD2", "CREOPMA_SchoolSTD3", "CREOPMA_SchoolSTD4",
            "CREOPMA_SchoolSTD5", "CREOPMA_SchoolSTD6", "ACADEMIC", "PROE_Educ1", "PROE_Educ2", "PROE_Educ3", "PROE_Educ4",
            "PROE_Educ5", "PROE_Educ6", "CREOPMA_Student3", "CREOPMA_Student4", "CREOPMA_Student5", "CREOPMA_Student6",
            "PROE_DesignEssH", "CREOPMA_StudentP6"
        };

        internal void InitEducationMode(string licEntry)
        {
            CheckEducationFunction = () => CheckPsfFile(licEntry);
        }

        private bool CheckPsfFile(string licEntry)
        {
            if (!AppContext.AppStatus.Contains(GTAppStates.Education))
            {
                return true;
            }

            if (licEntry.IsEmpty())
            {
                return false;
            }

            // The name part must come before a "(" found at position 1 or later; a missing
            // parenthesis, or one at the very start, rejects the entry.
            var index = licEntry.IndexOf("(", System.StringComparison.Ordinal);
            if (index <= 0)
            {
                return false;
            }
            licEntry = licEntry.Substring(0, index).Trim();

            // Every listed name is removed from the trimmed prefix, so "PROE_Educ1 (x)" leaves
            // nothing, and the entry is accepted only if the remainder fails HasNumberOrLetter.
            licEntry = ValidEduLicenses.Aggregate(licEntry, (current, s) => current.Replace(s, string.Empty));
            return !licEntry.HasNumberOrLetter();
        }
    }
}
