/*
 * Maps each selectable language of the CAD application to four spellings, each held in its own
 * attribute: a config string (GTString), a display key, ISO three-letter codes and a command-line
 * argument (GTCreoLangCmdArg). Code that needs one form picks the member and reads the matching
 * attribute, so choosing German gives "german", "ger/deu" or "DE" depending on which attribute is
 * read.
 */
using Shared.Enums.Attributes;

/// <summary>
/// Creo standard language for config ID
/// + Url: https://support.ptc.com/help/creo/creo_pma/de/index.html#page/creo_pma%2FPTC_CrObj_ConfigOptions%2Fconfig_options.html%23
/// </summary>
namespace Api.Enums.SUT 
{
    public enum GTCreoLangId
    {
        /// <summary>
        /// None is the zero value, so an unset field of this type lands here; every one of its
        /// attributes is an empty string.
        /// </summary>
        [GTString("")]
        [GTDisplayName("Creo_Lang_Empty")]
        [GTIsoThreeLetterCode("")]
        [GTCreoLangCmdArg("")]
        None = 0,
        /// <summary>
        /// System has a config string and a command argument but an empty ISO code.
        /// </summary>
        [GTString("system")]
        [GTDisplayName("Creo_Lang_System")]
        [GTIsoThreeLetterCode("")]
        [GTCreoLangCmdArg("system")]
        System = 1,
        /// <summary>
        /// The config string for English is the single letter "c", not a language word.
        /// </summary>
        [GTString("c")]
        [GTDisplayName("Creo_Lang_English")]
        [GTIsoThreeLetterCode("eng")]
        [GTCreoLangCmdArg("EN")]
        English = 2,
        /// <summary>
        /// The ISO field can hold two alternative codes split by a slash, as here and for France.
        /// </summary>
        [GTString("german")]
        [GTDisplayName("Creo_Lang_German")]
        [GTIsoThreeLetterCode("ger/deu")]
        [GTCreoLangCmdArg("DE")]
        German = 3,
        [GTString("italian")]
        [GTDisplayName("Creo_Lang_Italian")]
        [GTIsoThreeLetterCode("ita")]
        [GTCreoLangCmdArg("IT")]
        Italian = 4,
        [GTString("french")]
        [GTDisplayName("Creo_Lang_French")]
        [GTIsoThreeLetterCode("fra/fre")]
        [GTCreoLangCmdArg("FR")]
        France = 5,
        [GTString("spanish")]
        [GTDisplayName("Creo_Lang_Spanish")]
        [GTIsoThreeLetterCode("spa")]
        [GTCreoLangCmdArg("ES")]
        Spanish = 6,
        [GTString("japanese")]
        [GTDisplayName("Creo_Lang_Japanese")]
        [GTIsoThreeLetterCode("jpn")]
        [GTCreoLangCmdArg("JA")]
        Japanise = 7,
        [GTString("chs")]
        [GTDisplayName("Creo_Lang_Chinese_Simplified")]
        [GTIsoThreeLetterCode("chi")]
        [GTCreoLangCmdArg("ZH_CN")]
        ChinesiseSimple = 8,
        [GTString("cht")]
        [GTDisplayName("Creo_Lang_Chinese_Traditional")]
        [GTIsoThreeLetterCode("zho")]
        [GTCreoLangCmdArg("ZH_TW")]
        Chinesise = 9,
        [GTString("korean")]
        [GTDisplayName("Creo_Lang_Korean")]
        [GTIsoThreeLetterCode("kor")]
        [GTCreoLangCmdArg("KO")]
        Corean = 10,
        [GTString("russian")]
        [GTDisplayName("Creo_Lang_Russian")]
        [GTIsoThreeLetterCode("rus")]
        [GTCreoLangCmdArg("RU")]
        Russian = 11,
        /// <summary>
        /// Portuguese carries only three attributes; it has no GTCreoLangCmdArg.
        /// </summary>
        [GTString("portuguese")]
        [GTDisplayName("Creo_Lang_Brazilian_Portuguese")]
        [GTIsoThreeLetterCode("por")]
        Portuguese = 12,
    }
}
