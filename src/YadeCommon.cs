/*
 * Defines fixed integer positions for 53 record columns, numbered 0 through 52 with no gaps. It
 * also defines two lookup tables keyed by those positions: one gives each column's value type as
 * "string", "int" or "float", and the other gives its display title. All members are constants or
 * static readonly, so callers reach them through the class name without any component instance. A
 * new column needs a constant plus an entry in both tables; otherwise indexing either table with
 * it throws KeyNotFoundException.
 */
using System.Collections.Generic;

/// <summary>
/// Derives from MonoBehaviour yet holds no instance state and no Unity callbacks, so its whole use
/// comes from the static members.
/// </summary>
public class YadeCommon : UnityEngine.MonoBehaviour {

	// VARIABLE INDICES REFERENCE

	public const int columnName             =  0;
	public const int columnAuthor           =  1;
	public const int columnDescription      =  2;
	public const int columnLanguage         =  3;
	public const int columnAge              =  4;
	public const int columnPassword         =  5;
	public const int columnHashtags         =  6;
	public const int columnDate             =  7;
	public const int columnTime             =  8;
	public const int columnFormat1          =  9;

		   // 10 IS COLUMN FORMAT2
				// 11 IS COLUMN FORMAT3
	public const int columnFormat2          = 10;
	public const int columnFormat3          = 11;

	/// <summary>
	/// Each link group is three adjacent slots: the main address, then two mirrors. A mirror's
	/// index is therefore the group's URL index plus 1 or 2; for example, HighMirror2 is 15 + 2 =
	/// 17. Six groups run from 12 to 29, and the 16:9 thumbnail group sits apart at 37 to 39.
	/// </summary>
	public const int columnMainURL          = 12;
	public const int columnMainMirror1      = 13;
	public const int columnMainMirror2      = 14;

	public const int columnHighURL          = 15;
	public const int columnHighMirror1      = 16;
	public const int columnHighMirror2      = 17;

	public const int columnThumb1URL        = 18;
	public const int columnThumb1Mirror1    = 19;
	public const int columnThumb1Mirror2    = 20;

	public const int columnThumb2URL        = 21;
	public const int columnThumb2Mirror1    = 22;
	public const int columnThumb2Mirror2    = 23;

	public const int columnThumb3URL        = 24;
	public const int columnThumb3Mirror1    = 25;
	public const int columnThumb3Mirror2    = 26;

	public const int columnThumbWideURL     = 27;
	public const int columnThumbWideMirror1 = 28;
	public const int columnThumbWideMirror2 = 29;

	/// <summary>
	/// These three are typed "int" in ColumnDataTypes, unlike the text columns just before them.
	/// </summary>
	public const int columnAllFullDLC       = 30;
	public const int columnIsVideo          = 31;
	public const int columnHighMB           = 32;

			// 33 IS COLUMN MD5
			// 34 IS COLUMN MB
			// 35 IS COLUMN numImages
			// 36 IS COLUMN sku
			// 37 IS COLUMN thumb16_9URL
			// 38 IS COLUMN thumb16_9Mirror1
			// 39 IS COLUMN thumb16_9Mirror2
			// 40 IS COLUMN string0
			// 41 IS COLUMN string1 (shortTitle column is # 42)

	public const int columnMD5          = 33;
	public const int columnMB           = 34;
	/// <summary>
	/// ColumnTitles names this column "#Img" and SKU "sku", so a title does not always match its
	/// constant's name.
	/// </summary>
	public const int columnNumImages    = 35;
	public const int columnSKU          = 36;

	public const int columnThumb16_9URL     = 37;
	public const int columnThumb16_9Mirror1 = 38;
	public const int columnThumb16_9Mirror2 = 39;

	public const int columnString0 = 40;
	public const int columnString1 = 41;
	/// <summary>
	/// ShortTitle at 42 sits between string1 and the float slots, and string2 to string5 come after
	/// the int slots at 49 to 52. The generic slots are therefore not grouped by kind in index
	/// order.
	/// </summary>
	public const int columnShortTitle = 42;
	public const int columnFloat0 = 43;
	public const int columnFloat1 = 44;
	public const int columnFloat2 = 45;
	public const int columnInt0 = 46;
	public const int columnInt1 = 47;
	public const int columnInt2 = 48;
	public const int columnString2 = 49;
	public const int columnString3 = 50;
	public const int columnString4 = 51;
	public const int columnString5 = 52;

	/// <summary>
	/// Maps each column index to its value type name. The collection initializer calls Add for
	/// every pair, so if two constants ever shared a value, the duplicate key would throw
	/// ArgumentException during static initialization. The class would then fail to load with
	/// TypeInitializationException.
	/// </summary>
	public static readonly Dictionary<int, string>	ColumnDataTypes = new Dictionary<int, string>()
	{	{ columnName, "string" },
		{ columnAuthor, "string" },
		{ columnDescription, "string" },
		{ columnLanguage, "string" },
		{ columnAge, "int" },
		{ columnPassword, "string" },
		{ columnHashtags, "string" },
		{ columnDate, "string" },
		{ columnTime, "string" },
		{ columnFormat1, "string" },
		{ columnFormat2, "string" },
		{ columnFormat3, "string" },
		{ columnMainURL, "string" },
		{ columnMainMirror1, "string" },
		{ columnMainMirror2, "string" },
		{ columnHighURL, "string" },
		{ columnHighMirror1, "string" },
		{ columnHighMirror2, "string" },
		{ columnThumb1URL, "string" },
		{ columnThumb1Mirror1, "string" },
		{ columnThumb1Mirror2, "string" },
		{ columnThumb2URL, "string" },
		{ columnThumb2Mirror1, "string" },
		{ columnThumb2Mirror2, "string" },
		{ columnThumb3URL, "string" },
		{ columnThumb3Mirror1, "string" },
		{ columnThumb3Mirror2, "string" },
		{ columnThumbWideURL, "string" },
		{ columnThumbWideMirror1, "string" },
		{ columnThumbWideMirror2, "string" },
		{ columnAllFullDLC, "int" },
		{ columnIsVideo, "int" },
		{ columnHighMB, "int" },
		{ columnMD5, "string" },
		{ columnMB, "int" },
		{ columnNumImages, "int" },
		{ columnSKU, "string" },
		{ columnThumb16_9URL, "string" },
		{ columnThumb16_9Mirror1, "string" },
		{ columnThumb16_9Mirror2, "string" },
		{ columnString0, "string" },
		{ columnString1, "string" },
		{ columnShortTitle, "string" },
		{ columnFloat0, "float" },
		{ columnFloat1, "float" },
		{ columnFloat2, "float" },
		{ columnInt0, "int" },
		{ columnInt1, "int" },
		{ columnInt2, "int" },
		{ columnString2, "string" },
		{ columnString3, "string" },
		{ columnString4, "string" },
		{ columnString5, "string" }
	};

	/// <summary>
	/// Maps each column index to a display title. Titles are not unique: columnHighMB (32) and
	/// columnMB (34) both map to "MB", so a title cannot be turned back into a single index.
	/// </summary>
	public static readonly Dictionary<int, string>	ColumnTitles = new Dictionary<int, string>()
	{	{ columnName, "Name" },
		{ columnAuthor, "Author" },
		{ columnDescription, "Description" },
		{ columnLanguage, "Language" },
		{ columnAge, "Age" },
		{ columnPassword, "Password" },
		{ columnHashtags, "Hashtags" },
		{ columnDate, "Date" },
		{ columnTime, "Time" },
		{ columnFormat1, "Format1" },
		{ columnFormat2, "Format2" },
		{ columnFormat3, "Format3" },
		{ columnMainURL, "MainURL" },
		{ columnMainMirror1, "MainMirror1" },
		{ columnMainMirror2, "MainMirror2" },
		{ columnHighURL, "HighURL" },
		{ columnHighMirror1, "HighMirror1" },
		{ columnHighMirror2, "HighMirror2" },
		{ columnThumb1URL, "Thumb1URL" },
		{ columnThumb1Mirror1, "Thumb1Mirror1" },
		{ columnThumb1Mirror2, "Thumb1Mirror2" },
		{ columnThumb2URL, "Thumb2URL" },
		{ columnThumb2Mirror1, "Thumb2Mirror1" },
		{ columnThumb2Mirror2, "Thumb2Mirror2" },
		{ columnThumb3URL, "Thumb3URL" },
		{ columnThumb3Mirror1, "Thumb3Mirror1" },
		{ columnThumb3Mirror2, "Thumb3Mirror2" },
		{ columnThumbWideURL, "ThumbWideURL" },
		{ columnThumbWideMirror1, "ThumbWideMirror1" },
		{ columnThumbWideMirror2, "ThumbWideMirror2" },
		{ columnAllFullDLC, "AllFullDLC" },
		{ columnIsVideo, "IsVideo" },
		{ columnHighMB, "MB" },
		{ columnMD5, "MD5" },
		{ columnMB, "MB" },
		{ columnNumImages, "#Img" },
		{ columnSKU, "sku" },
		{ columnThumb16_9URL, "Thumb16_9URL" },
		{ columnThumb16_9Mirror1, "Thumb16_9Mirror1" },
		{ columnThumb16_9Mirror2, "Thumb16_9Mirror2" },
		{ columnString0, "string0" },
		{ columnString1, "string1" },
		{ columnShortTitle, "ShortTitle" },
		{ columnFloat0, "float0" },
		{ columnFloat1, "float1" },
		{ columnFloat2, "float2" },
		{ columnInt0, "intVar0" },
		{ columnInt1, "intVar1" },
		{ columnInt2, "intVar2" },
		{ columnString2, "string2" },
		{ columnString3, "string3" },
		{ columnString4, "string4" },
		{ columnString5, "string5" }
	};
}
