/*
 * Lists selectable languages. Each member carries five attribute values from
 * Shared.Enums.Attributes: a lowercase key string, a display-name resource key, a three-letter
 * code, a culture tag and a product code. Members have explicit values 0 to 14, so a stored number
 * keeps pointing at the same language only as long as no member is renumbered. None and System are
 * the only members whose three code attributes are empty strings. Every other member has all three
 * codes filled.
 */
using Shared.Enums.Attributes;

namespace App_Inventor.DApp.Inventor.Enums;

public enum GTInventorLang
{
	/// <summary>
	/// None is value 0, so it is what default(GTInventorLang) and any unassigned field of this type
	/// read as. Every attribute on it is an empty string.
	/// </summary>
	[GTString("")]
	[GTDisplayName("SolidWorks_Lang_Empty")]

	[GTIsoThreeLetterCode("")]

	[GTLangCode("")]

	[GTInventorLangProductCode("")]

	None = 0,
	/// <summary>
	/// System differs from None only in its key string and display key. It has no culture tag,
	/// three-letter code or product code of its own.
	/// </summary>
	[GTString("system")]
	[GTDisplayName("SolidWorks_Lang_System")]

	[GTIsoThreeLetterCode("")]

	[GTLangCode("")]

	[GTInventorLangProductCode("")]

	System = 1,
	[GTString("english")]
	[GTDisplayName("SolidWorks_Lang_English")]

	[GTIsoThreeLetterCode("ENU")]

	[GTLangCode("en-US")]

	[GTInventorLangProductCode("1033")]

	English = 2,
	[GTString("german")]
	[GTDisplayName("SolidWorks_Lang_German")]

	[GTIsoThreeLetterCode("DEU")]

	[GTLangCode("de-DE")]

	[GTInventorLangProductCode("1031")]

	German = 3,
	[GTString("italian")]
	[GTDisplayName("SolidWorks_Lang_Italian")]

	[GTIsoThreeLetterCode("ITA")]

	[GTLangCode("it-IT")]

	[GTInventorLangProductCode("1040")]

	Italian = 4,
	[GTString("french")]
	[GTDisplayName("SolidWorks_Lang_French")]

	[GTIsoThreeLetterCode("FRA")]

	[GTLangCode("fr-FR")]

	[GTInventorLangProductCode("1036")]

	French = 5,
	[GTString("spanish")]
	[GTDisplayName("SolidWorks_Lang_Spanish")]

	[GTIsoThreeLetterCode("ESP")]

	[GTLangCode("es-ES")]

	[GTInventorLangProductCode("3082")]

	Spanish = 6,
	[GTString("portuguese")]
	[GTDisplayName("SolidWorks_Lang_Portuguese")]

	[GTIsoThreeLetterCode("PTB")]

	[GTLangCode("pt-BR")]

	[GTInventorLangProductCode("1046")]

	Portuguese = 7,
	[GTString("czech")]
	[GTDisplayName("SolidWorks_Lang_Czech")]

	[GTIsoThreeLetterCode("CSY")]

	[GTLangCode("cs-CZ")]

	[GTInventorLangProductCode("1029")]

	Czech = 8,
	[GTString("polish")]
	[GTDisplayName("SolidWorks_Lang_Polish")]

	[GTIsoThreeLetterCode("PLK")]

	[GTLangCode("pl-PL")]

	[GTInventorLangProductCode("1045")]

	Polish = 9,
	[GTString("russian")]
	[GTDisplayName("SolidWorks_Lang_Russian")]

	[GTIsoThreeLetterCode("RUS")]

	[GTLangCode("ru-RU")]

	[GTInventorLangProductCode("1049")]

	Russian = 10,
	[GTString("japanese")]
	[GTDisplayName("SolidWorks_Lang_Japanese")]

	[GTIsoThreeLetterCode("JPN")]

	[GTLangCode("ja-JP")]

	[GTInventorLangProductCode("1041")]

	Japanese = 11,
	[GTString("korean")]
	[GTDisplayName("SolidWorks_Lang_Korean")]

	[GTIsoThreeLetterCode("KOR")]

	[GTLangCode("ko-KR")]

	[GTInventorLangProductCode("1042")]

	Korean = 12,
	[GTString("chinese-simplified")]
	[GTDisplayName("SolidWorks_Lang_ChineseSimple")]

	[GTIsoThreeLetterCode("CHS")]

	[GTLangCode("zh-CN")]

	[GTInventorLangProductCode("2052")]

	ChineseSimple = 13,
	/// <summary>
	/// ChineseTraditional is the last member, at 14. A language appended after it should take 15 so
	/// that existing numbers keep their meaning.
	/// </summary>
	[GTString("chinese-traditional")]
	[GTDisplayName("Creo_Lang_Chinese_Traditional")]

	[GTIsoThreeLetterCode("CHT")]

	[GTLangCode("zh-TW")]

	[GTInventorLangProductCode("1028")]

	ChineseTraditional = 14
}
