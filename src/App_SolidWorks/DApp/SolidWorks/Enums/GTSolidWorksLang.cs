/*
 * Lists selectable languages, each member carrying a lowercase key string, a display-name resource
 * key and a culture tag. Unlike GTInventorLang, it has no three-letter code or product code. None
 * and System carry empty culture tags, and English is tagged en-GB here.
 */
using Shared.Enums.Attributes;

namespace App_SolidWorks.DApp.SolidWorks.Enums;

public enum GTSolidWorksLang
{
	[GTString("")]
	[GTDisplayName("SolidWorks_Lang_Empty")]

	[GTLangCode("")]

	None = 0,
	[GTString("system")]
	[GTDisplayName("SolidWorks_Lang_System")]

	[GTLangCode("")]

	System = 1,
	[GTString("english")]
	[GTDisplayName("SolidWorks_Lang_English")]

	[GTLangCode("en-GB")]

	English = 2,
	[GTString("german")]
	[GTDisplayName("SolidWorks_Lang_German")]

	[GTLangCode("de-DE")]

	German = 3,
	[GTString("italian")]
	[GTDisplayName("SolidWorks_Lang_Italian")]

	[GTLangCode("it-IT")]

	Italian = 4,
	[GTString("french")]
	[GTDisplayName("SolidWorks_Lang_French")]

	[GTLangCode("fr-FR")]

	French = 5,
	[GTString("spanish")]
	[GTDisplayName("SolidWorks_Lang_Spanish")]

	[GTLangCode("es-ES")]

	Spanish = 6,
	[GTString("portuguese")]
	[GTDisplayName("SolidWorks_Lang_Portuguese")]

	[GTLangCode("pt-BR")]

	Portuguese = 7,
	[GTString("czech")]
	[GTDisplayName("SolidWorks_Lang_Czech")]

	[GTLangCode("cs-CZ")]

	Czech = 8,
	[GTString("polish")]
	[GTDisplayName("SolidWorks_Lang_Polish")]

	[GTLangCode("pl-PL")]

	Polish = 9,
	/// <summary>
	/// Turkish takes value 10, so Russian through ChineseSimple sit one higher than their
	/// GTInventorLang namesakes (Russian is 11 here and 10 there). Converting between the two enums
	/// by integer cast therefore picks the wrong language, while matching by GTString key, such as
	/// "russian", lines them up.
	/// </summary>
	[GTString("turkish")]
	[GTDisplayName("SolidWorks_Lang_Turkish")]

	[GTLangCode("tr-TR")]

	Turkish = 10,
	[GTString("russian")]
	[GTDisplayName("SolidWorks_Lang_Russian")]

	[GTLangCode("ru-RU")]

	Russian = 11,
	[GTString("japanese")]
	[GTDisplayName("SolidWorks_Lang_Japanese")]

	[GTLangCode("ja-JP")]

	Japanese = 12,
	[GTString("korean")]
	[GTDisplayName("SolidWorks_Lang_Korean")]

	[GTLangCode("ko-KR")]

	Korean = 13,
	[GTString("chinese-simplified")]
	[GTDisplayName("SolidWorks_Lang_ChineseSimple")]

	[GTLangCode("zh-CN")]

	ChineseSimple = 14
}
