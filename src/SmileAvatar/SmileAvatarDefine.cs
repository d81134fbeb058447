/*
 * Holds the fixed lookup data for building a layered avatar: integer motion and angle codes,
 * four-character category and subcategory codes, colour palettes keyed by subcategory, lists of
 * part keys, two per-key tables of AvatarPartsData, and a key-to-key mapping. All members are
 * static, and the class runs no logic beyond initialising its fields. Data flows one way: the
 * palette arrays are built first, ColorDic then stores references to them, and the two layer
 * tables take their integers from literals or from the MOTION_ constants. The palettes,
 * dictionaries and key arrays are public mutable statics, so a change made by one caller is seen
 * by every other caller for the life of the program.
 */
using UnityEngine;
using System.Collections.Generic;
using Common;

namespace SmileAvatar
{
	/// <summary>
	/// The static fields are initialised once, in the order they appear, before a static field is
	/// first used. If any initialiser throws, for example a dictionary collection initialiser
	/// meeting a duplicate key through Add, the type fails to initialise and each later access to
	/// it throws TypeInitializationException.
	/// </summary>
	public static class SmileAvatarDefine
	{
		/// <summary>
		/// Motion codes are the multiples of four from 0 to 152, thirty-nine values in all. That
		/// leaves exactly four integers per motion, the same count as the ANGLE_ constants 0 to 3,
		/// so a motion plus an angle gives a unique sum: MOTION_WALK 8 plus ANGLE_BACK_NORMAL 2
		/// gives 10, and no other pair does. These are const, so their values are copied into each
		/// use at compile time, and code in another assembly keeps the old number until it is
		/// rebuilt.
		/// </summary>
		public const int MOTION_STOP    = 0;
		public const int MOTION_WAIT    = 4;
		/// <summary>
		/// MOTION_WALK2 and many later motion constants also appear inside layerInfo0 and
		/// layerInfo1 as plain integers. There, a value such as 12 fills one slot in a descending
		/// count, so renumbering the motions also changes those layer tables.
		/// </summary>
		public const int MOTION_WALK    = 8;
		public const int MOTION_WALK2   = 12;
		public const int MOTION_WALK3   = 16;
		public const int MOTION_JOY     = 20;
		public const int MOTION_BOW     = 24;
		public const int MOTION_BYE     = 28;
		public const int MOTION_THANK   = 32;
		public const int MOTION_CLAP    = 36;
		public const int MOTION_QUESTION= 40;
		public const int MOTION_SURPRISE= 44;
		/// <summary>
		/// Besides naming a motion, the value 56 is used in layerInfo0 as the third argument for
		/// "n10" and "n00" and as the first argument for "c07". In layerInfo1 it is the first
		/// argument for "h22", so changing it here moves all of those entries too.
		/// </summary>
		public const int MOTION_ANGRY   = 48;
		public const int MOTION_LAUGH   = 52;
		public const int MOTION_CRY     = 56;
		public const int MOTION_CHEER   = 60;
		public const int MOTION_SLEEPY  = 64;
		public const int MOTION_SNOOZE  = 68;
		public const int MOTION_SWEAT   = 72;
		public const int MOTION_SIT     = 76;
		public const int MOTION_SEIZA   = 80;
		public const int MOTION_SIT2    = 84;
		public const int MOTION_SEIZA2  = 88;
		public const int MOTION_BED     = 92;
		public const int MOTION_BATH    = 96;
		public const int MOTION_SEED    = 100;
		public const int MOTION_WATER   = 104;
		public const int MOTION_CROP    = 108;
		public const int MOTION_SHOCK1  = 112;
		public const int MOTION_SHOCK2  = 116;
		public const int MOTION_KANPAI  = 120;
		public const int MOTION_POSE1   = 124;
		public const int MOTION_POSE2   = 128;
		public const int MOTION_DANCE1  = 132;
		public const int MOTION_DANCE2  = 136;
		public const int MOTION_SWEEP   = 140;
		public const int MOTION_DANCE3  = 144;
		public const int MOTION_DANCE4  = 148;
		/// <summary>
		/// This is the largest motion code. Its value 152 is also the first argument of "k09" in
		/// layerInfo0 and of "d02" in layerInfo1, where it continues the run 153, 152, 151 in both
		/// tables.
		/// </summary>
		public const int MOTION_CROP2   = 152;

		/// <summary>
		/// Four angle codes, 0 through 3, which fit exactly in the gap of four between consecutive
		/// motion codes. Nothing in this class reads them.
		/// </summary>
		public const int ANGLE_FRONT_NORMAL = 0;
		public const int ANGLE_FRONT_REVERSE = 1;
		public const int ANGLE_BACK_NORMAL = 2;
		public const int ANGLE_BACK_REVERSE = 3;

		/// <summary>
		/// Sixteen skin colours, each built from a six-character string by StringExt.ToColor when
		/// the type initialises. Valid indices run from 0 to 15, and an index past the end throws
		/// IndexOutOfRangeException. The field is private and reachable only through ColorDic under
		/// SUBCATEGORY_FACE, which hands out the array itself, so writes made through ColorDic
		/// change this array.
		/// </summary>
		private static Color[] SkinColor = 
			{StringExt.ToColor("fff0f4"),StringExt.ToColor("fceee1"),StringExt.ToColor("fae3d3"),StringExt.ToColor("fad9c3"),StringExt.ToColor("f8c7a4"),
			 StringExt.ToColor("dfa177"),StringExt.ToColor("cc7f56"),StringExt.ToColor("a88c7b"),StringExt.ToColor("3e3e3e"),StringExt.ToColor("afafaf"),
			 StringExt.ToColor("f8fcfd"),StringExt.ToColor("b7dbe0"),StringExt.ToColor("4e7cc6"),StringExt.ToColor("a3525f"),StringExt.ToColor("856a73"),StringExt.ToColor("9dc181")};
		/// <summary>
		/// Twenty-four eye colours, indices 0 to 23, exposed as ColorDic[SUBCATEGORY_EYE].
		/// </summary>
		private static Color[] EyeColor = 
			{StringExt.ToColor("282821"),StringExt.ToColor("767575"),StringExt.ToColor("e4e4e3"),StringExt.ToColor("5d4b40"),StringExt.ToColor("74554a"),StringExt.ToColor("99724e"),
			 StringExt.ToColor("ae8770"),StringExt.ToColor("c39c80"),StringExt.ToColor("793115"),StringExt.ToColor("c0292f"),StringExt.ToColor("db5d70"),StringExt.ToColor("e19197"),
			 StringExt.ToColor("ecc1cb"),StringExt.ToColor("e18515"),StringExt.ToColor("e8af15"),StringExt.ToColor("e6d870"),StringExt.ToColor("6fab7a"),StringExt.ToColor("157e4e"),
			 StringExt.ToColor("3d6459"),StringExt.ToColor("8abbdd"),StringExt.ToColor("157eb4"),StringExt.ToColor("2a3d67"),StringExt.ToColor("6d4c95"),StringExt.ToColor("a298c1")};
		/// <summary>
		/// Twenty-four eyebrow colours, indices 0 to 23. ColorDic stores this same array under both
		/// SUBCATEGORY_EYEBROW and SUBCATEGORY_HIGE, so the two subcategories always offer
		/// identical choices, and an edit to one element shows through both keys.
		/// </summary>
		private static Color[] EyebrowColor =
			{StringExt.ToColor("41413c"),StringExt.ToColor("7c7b7b"),StringExt.ToColor("cfcfce"),StringExt.ToColor("695d53"),StringExt.ToColor("7a645b"),StringExt.ToColor("967a5e"),
			 StringExt.ToColor("a69a8b"),StringExt.ToColor("c0aca3"),StringExt.ToColor("672736"),StringExt.ToColor("af3934"),StringExt.ToColor("c38554"),StringExt.ToColor("d5b67a"),
			 StringExt.ToColor("ddd48b"),StringExt.ToColor("97b87c"),StringExt.ToColor("567d4e"),StringExt.ToColor("3b706e"),StringExt.ToColor("9fcad3"),StringExt.ToColor("3c7fb9"),
			 StringExt.ToColor("465570"),StringExt.ToColor("625376"),StringExt.ToColor("a2a3ca"),StringExt.ToColor("cb9bea"),StringExt.ToColor("c352ab"),StringExt.ToColor("ee9eb3")};
		/// <summary>
		/// Twenty-four mouth colours, indices 0 to 23, exposed as ColorDic[SUBCATEGORY_MOUTH].
		/// </summary>
		private static Color[] MouthColor =
			{StringExt.ToColor("f2a17a"),StringExt.ToColor("fcb697"),StringExt.ToColor("ffcdab"),StringExt.ToColor("f9d5c0"),StringExt.ToColor("ffcbc7"),StringExt.ToColor("ffbdb7"),
			 StringExt.ToColor("ffa4b1"),StringExt.ToColor("ff8aba"),StringExt.ToColor("ff8383"),StringExt.ToColor("e86963"),StringExt.ToColor("e51515"),StringExt.ToColor("9b3535"),
			 StringExt.ToColor("eb6ea0"),StringExt.ToColor("ffbbfd"),StringExt.ToColor("e7bef4"),StringExt.ToColor("b38eef"),StringExt.ToColor("ded255"),StringExt.ToColor("f8b500"),
			 StringExt.ToColor("aacf53"),StringExt.ToColor("97ba85"),StringExt.ToColor("afeeee"),StringExt.ToColor("fafafa"),StringExt.ToColor("d8d8d8"),StringExt.ToColor("606060")};
		/// <summary>
		/// Sixteen cheek colours, indices 0 to 15. The palettes differ in size (16 for skin and
		/// cheek, 24 for eye, eyebrow and mouth), so one index is not valid for every palette:
		/// index 20 works for the eye palette but throws here.
		/// </summary>
		private static Color[] CheekColor =
			{StringExt.ToColor("fcb697"),StringExt.ToColor("ffd0b1"),StringExt.ToColor("ffdfc7"),StringExt.ToColor("ffcbc7"),StringExt.ToColor("ffbdb7"),StringExt.ToColor("ffa4b1"),
			 StringExt.ToColor("e86963"),StringExt.ToColor("e51515"),StringExt.ToColor("f4b61c"),StringExt.ToColor("f7e563"),StringExt.ToColor("aacf53"),StringExt.ToColor("8fd5e5"),
			 StringExt.ToColor("b28cef"),StringExt.ToColor("cdd5f9"),StringExt.ToColor("fafafa"),StringExt.ToColor("595959")};


		/// <summary>
		/// Maps a face subcategory code to its palette. This field must stay below the five palette
		/// fields, because static initialisers run in textual order; placed above them, it would
		/// store null for each palette. Six keys are present. Nose, ear, facepaint and hokuro have
		/// no entry, so the indexer throws KeyNotFoundException for them and TryGetValue returns
		/// false. The values are the palette arrays themselves, not copies.
		/// </summary>
		public static Dictionary<string, Color[]> ColorDic = new Dictionary<string, Color[]>(){
			{SUBCATEGORY_FACE, SkinColor},
			{SUBCATEGORY_EYE, EyeColor},
			{SUBCATEGORY_EYEBROW, EyebrowColor},
			{SUBCATEGORY_MOUTH, MouthColor},
			{SUBCATEGORY_CHEEK, CheekColor},
			{SUBCATEGORY_HIGE, EyebrowColor},
		};

		/// <summary>
		/// A single shared Color built through the same StringExt.ToColor call as the palettes. It
		/// is a static field rather than a const, so it is evaluated once at type initialisation
		/// and any code can reassign it.
		/// </summary>
		public static Color defColor = StringExt.ToColor("FFFFFF");
		
		/// <summary>
		/// Nineteen part keys grouped with skin colour: the thirteen single letters "b" through
		/// "n", plus "q01", "r01", "q01r", "r01r", "k06" and "k21". "q01r" and "r01r" are keys of
		/// neither layer table, so looking them up there finds nothing. Nothing in this class ties
		/// this array to ColorDic.
		/// </summary>
		public static string[] SkinColorParts = {"b", "c", "d", "e", "f", "g", "h", "i", "j", "k", "l", "m", "n", "q01" , "r01" , "q01r" , "r01r" , "k06", "k21"};
		/// <summary>
		/// "q03" and "r03" are also in eyeParts and layerInfo0. "q03r" and "r03r" appear in neither
		/// layer table.
		/// </summary>
		public static string[] EyeColorParts = {"q03" , "r03" , "q03r" , "r03r"};
		/// <summary>
		/// Holds the same two keys as eyebrowParts, but as a separate array, so editing one does
		/// not change the other.
		/// </summary>
		public static string[] EyebrowColorParts = {"s01" , "t01"};
		/// <summary>
		/// Only the first and last of the four mouthParts keys are listed here; "o02" and "o03" are
		/// left out.
		/// </summary>
		public static string[] MouthColorParts = {"o01" , "o04"};
		/// <summary>
		/// Holds the same two keys as cheekParts, in a separate array.
		/// </summary>
		public static string[] CheekColorParts = {"k11" , "k12"};
		/// <summary>
		/// One key, "k14", which is in layerInfo0 but not in layerInfo1. No such key array exists
		/// for the nose, which also has no entry in ColorDic.
		/// </summary>
		public static string[] HigeColorParts = {"k14"};

		/// <summary>
		/// Category codes are four-character strings, not numbers, so the leading zeros matter:
		/// "0100" and "100" are different keys under string comparison. Every category code here
		/// ends in "00" except CATEGORY_SHADOW.
		/// </summary>
		public const string CATEGORY_WEAR       = "0000";
		public const string CATEGORY_HAIR       = "0100";
		public const string CATEGORY_SET        = "0200";
		/// <summary>
		/// This one category has two subcategories, SUBCATEGORY_INNER "0301" and SUBCATEGORY_SKIRT
		/// "0302".
		/// </summary>
		public const string CATEGORY_INNER_SKIRT= "0300";
		/// <summary>
		/// This one category has two subcategories, SUBCATEGORY_BOTTOM "0401" and SUBCATEGORY_SHOES
		/// "0402".
		/// </summary>
		public const string CATEGORY_BOTTOM_SHOES= "0400";
		public const string CATEGORY_OUTER      = "0500";
		public const string CATEGORY_HAIR_ACCE  = "0600";
		public const string CATEGORY_FACE_ACCE  = "0700";
		public const string CATEGORY_BODY_ACCE  = "0800";
		public const string CATEGORY_BACK_ACCE  = "0900";
		/// <summary>
		/// Has two subcategories, SUBCATEGORY_HAND_RIGHT "1001" and SUBCATEGORY_HAND_LEFT "1002".
		/// </summary>
		public const string CATEGORY_HAND       = "1000";
		public const string CATEGORY_FOOT       = "1100";
		public const string CATEGORY_EFFECT     = "1200";
		/// <summary>
		/// Has ten subcategories, "7001" through "7010", the only codes used as ColorDic keys.
		/// </summary>
		public const string CATEGORY_FACE       = "7000";
		/// <summary>
		/// Neither CATEGORY_SPECIAL nor CATEGORY_BODY has a SUBCATEGORY_ constant with a matching
		/// prefix.
		/// </summary>
		public const string CATEGORY_SPECIAL    = "8000";
		public const string CATEGORY_BODY      = "9000";
		/// <summary>
		/// Shares the value "9999" with SUBCATEGORY_SHADOW, so the bare code cannot tell whether it
		/// names the category or the subcategory.
		/// </summary>
		public const string CATEGORY_SHADOW    = "9999";
		
		/// <summary>
		/// A subcategory code takes the first two characters of its category and numbers its
		/// members from 01. The parent category is therefore the first two characters plus "00":
		/// "0302" gives "0300", and "7005" gives "7000". SUBCATEGORY_SHADOW breaks this rule,
		/// because "99" plus "00" gives "9900", which is not CATEGORY_SHADOW.
		/// </summary>
		public const string SUBCATEGORY_WEAR         = "0001";
		public const string SUBCATEGORY_HAIR         = "0101";
		public const string SUBCATEGORY_SET          = "0201";
		public const string SUBCATEGORY_INNER        = "0301";
		public const string SUBCATEGORY_SKIRT        = "0302";
		public const string SUBCATEGORY_BOTTOM       = "0401";
		public const string SUBCATEGORY_SHOES        = "0402";
		public const string SUBCATEGORY_OUTER        = "0501";
		public const string SUBCATEGORY_HAIR_ACCE    = "0601";
		public const string SUBCATEGORY_FACE_ACCE    = "0701";
		public const string SUBCATEGORY_BODY_ACCE    = "0801";
		public const string SUBCATEGORY_BACK_ACCE    = "0901";
		public const string SUBCATEGORY_HAND_RIGHT   = "1001";
		public const string SUBCATEGORY_HAND_LEFT    = "1002";
		public const string SUBCATEGORY_FOOT         = "1101";
		public const string SUBCATEGORY_EFFECT         = "1201";
		/// <summary>
		/// Of the face subcategories "7001" to "7010", only face, eye, eyebrow, mouth, cheek and
		/// hige have a palette in ColorDic; "7004", "7006", "7008" and "7009" have none.
		/// </summary>
		public const string SUBCATEGORY_FACE         = "7001";
		public const string SUBCATEGORY_EYE          = "7002";
		public const string SUBCATEGORY_EYEBROW      = "7003";
		public const string SUBCATEGORY_NOSE         = "7004";
		public const string SUBCATEGORY_MOUTH        = "7005";
		public const string SUBCATEGORY_EAR          = "7006";
		public const string SUBCATEGORY_CHEEK        = "7007";
		public const string SUBCATEGORY_FACEPAINT    = "7008";
		public const string SUBCATEGORY_HOKURO       = "7009";
		/// <summary>
		/// Its palette in ColorDic is the eyebrow array.
		/// </summary>
		public const string SUBCATEGORY_HIGE         = "7010";
		public const string SUBCATEGORY_SHADOW      = "9999";
		
		/// <summary>
		/// Per-key AvatarPartsData for one layout. The first argument counts down by exactly one
		/// per entry, from 250 for "emoticon" to 0 for "a01a", so it equals the number of entries
		/// below that line and no two keys share it; keeping that countdown means renumbering every
		/// entry above an inserted key. Where a MOTION_ constant appears, only its integer matters:
		/// MOTION_DANCE4 gives 148 between 149 and 147, and MOTION_CRY gives 56 as the third
		/// argument for "n10" and "n00". The "a01" to "a92a" group shares -134, -45.
		/// </summary>
		public static Dictionary<string, AvatarPartsData> layerInfo0 = new Dictionary<string, AvatarPartsData>()
		{
			{"emoticon", new AvatarPartsData(250, -72, -72)},
			{"effect01", new AvatarPartsData(249, -48, -48)},
			{"effect02", new AvatarPartsData(248, -48, -48)},
			{"effect03", new AvatarPartsData(247, -48, -48)},
			{"effect04", new AvatarPartsData(246, -48, -48)},
			{"a92a", new AvatarPartsData(245, -134, -45)},
			{"a92", new AvatarPartsData(244, -134, -45)},
			{"a91a", new AvatarPartsData(243, -134, -45)},
			{"a91", new AvatarPartsData(242, -134, -45)},
			{"n91a", new AvatarPartsData(241, -167, -111)},
			{"d91a", new AvatarPartsData(240, -111, -112)},
			{"g91a", new AvatarPartsData(239, -60, -77)},
			{"k91a", new AvatarPartsData(238, -114, -117)},
			{"h92a", new AvatarPartsData(237, -138, -106)},
			{"h91a", new AvatarPartsData(236, -138, -106)},
			{"n10", new AvatarPartsData(235, -139, SmileAvatarDefine.MOTION_CRY)},
			{"d10", new AvatarPartsData(234, -165, 41)},
			{"arm2", new AvatarPartsData(233, 0, 0)},
			{"k32", new AvatarPartsData(232, -114, -117)},
			{"k37", new AvatarPartsData(231, -137, -90)},
			{"g22", new AvatarPartsData(230, -99, -94)},
			{"k31", new AvatarPartsData(229, -137, -41)},
			{"k30", new AvatarPartsData(228, -137, -41)},
			{"k29", new AvatarPartsData(227, -82, -26)},
			{"k28", new AvatarPartsData(226, -56, -117)},
			{"k27", new AvatarPartsData(225, -137, -118)},
			{"k26", new AvatarPartsData(224, -20, -116)},
			{"k25", new AvatarPartsData(223, -83, -116)},
			{"n01r", new AvatarPartsData(222, -35, -111)},
			{"n01", new AvatarPartsData(221, -35, -111)},
			{"n08d", new AvatarPartsData(220, -35, -111)},
			{"n08", new AvatarPartsData(219, -35, -111)},
			{"m08", new AvatarPartsData(218, -25, -50)},
			{"n07", new AvatarPartsData(217, -33, -64)},
			{"m07", new AvatarPartsData(216, -26, -109)},
			{"n06", new AvatarPartsData(215, -33, -64)},
			{"m06", new AvatarPartsData(214, -26, -56)},
			{"n05", new AvatarPartsData(213, -33, -64)},
			{"m05", new AvatarPartsData(212, -26, -56)},
			{"g15", new AvatarPartsData(211, -120, -77)},
			{"g14", new AvatarPartsData(210, -79, -77)},
			{"g13", new AvatarPartsData(209, -79, -77)},
			{"g12", new AvatarPartsData(208, -79, -77)},
			{"l08", new AvatarPartsData(207, -35, -103)},
			{"l07", new AvatarPartsData(206, -29, -67)},
			{"l06", new AvatarPartsData(205, -29, -67)},
			{"l05", new AvatarPartsData(204, -29, -67)},
			{"n", new AvatarPartsData(203, -8, -23)},
			{"m", new AvatarPartsData(202, -9, -24)},
			{"l", new AvatarPartsData(201, -7, -31)},
			{"n09d", new AvatarPartsData(200, -167, -111)},
			{"n09r", new AvatarPartsData(199, -167, -111)},
			{"n09", new AvatarPartsData(198, -167, -111)},
			{"m09", new AvatarPartsData(197, -84, -93)},
			{"l09", new AvatarPartsData(196, -74, -103)},
			{"l10", new AvatarPartsData(195, -30, -110)},
			{"n04", new AvatarPartsData(194, -45, -87)},
			{"m04", new AvatarPartsData(193, -38, -82)},
			{"l04", new AvatarPartsData(192, -38, -96)},
			{"n03", new AvatarPartsData(191, -45, -87)},
			{"m03", new AvatarPartsData(190, -40, -104)},
			{"l03", new AvatarPartsData(189, -31, -113)},
			{"n02", new AvatarPartsData(188, -45, -87)},
			{"m02", new AvatarPartsData(187, -39, -103)},
			{"l02", new AvatarPartsData(186, -30, -110)},
			{"k24", new AvatarPartsData(185, -137, -42)},
			{"k23", new AvatarPartsData(184, -82, -26)},
			{"k22", new AvatarPartsData(183, -15, -41)},
			{"k21", new AvatarPartsData(182, -3, -33)},
			{"k20", new AvatarPartsData(181, -82, -23)},
			{"k19", new AvatarPartsData(180, -82, -16)},
			{"k18", new AvatarPartsData(179, -58, -9)},
			{"t01", new AvatarPartsData(178, -22, -12)},
			{"s01", new AvatarPartsData(177, -20, -12)},
			{"r05", new AvatarPartsData(176, -20, -20)},
			{"r04", new AvatarPartsData(175, -20, -20)},
			{"r03", new AvatarPartsData(174, -20, -20)},
			{"r02", new AvatarPartsData(173, -20, -20)},
			{"r01", new AvatarPartsData(172, -20, -20)},
			{"k17", new AvatarPartsData(171, -9, 11)},
			{"q05", new AvatarPartsData(170, -18, -20)},
			{"q04", new AvatarPartsData(169, -18, -20)},
			{"q03", new AvatarPartsData(168, -18, -20)},
			{"q02", new AvatarPartsData(167, -18, -20)},
			{"q01", new AvatarPartsData(166, -18, -20)},
			{"k16", new AvatarPartsData(165, -47, 11)},
			{"p01", new AvatarPartsData(164, -20, -19)},
			{"o04", new AvatarPartsData(163, -32, -16)},
			{"o03", new AvatarPartsData(162, -32, -16)},
			{"o02", new AvatarPartsData(161, -32, -16)},
			{"o01", new AvatarPartsData(160, -32, -16)},
			{"k15", new AvatarPartsData(159, -52, -8)},
			{"k14", new AvatarPartsData(158, -48, -23)},
			{"k13", new AvatarPartsData(157, -49, -6)},
			{"k12", new AvatarPartsData(156, -25, -3)},
			{"k11", new AvatarPartsData(155, -46, -3)},
			{"k10", new AvatarPartsData(154, -52, -8)},
			{"k", new AvatarPartsData(153, -88, -33)},
			{"k09", new AvatarPartsData(SmileAvatarDefine.MOTION_CROP2, -138, -117)},
			{"k08", new AvatarPartsData(151, -82, -116)},
			{"k38", new AvatarPartsData(150, -138, -118)},
			{"k07", new AvatarPartsData(149, -117, -41)},
			{"k06", new AvatarPartsData(SmileAvatarDefine.MOTION_DANCE4, -82, -34)},
			{"h20", new AvatarPartsData(147, -138, -106)},
			{"g20", new AvatarPartsData(146, -138, -106)},
			{"h11", new AvatarPartsData(145, -138, -106)},
			{"g11", new AvatarPartsData(SmileAvatarDefine.MOTION_DANCE3, -60, -77)},
			{"g10", new AvatarPartsData(143, -100, -106)},
			{"h10", new AvatarPartsData(142, -82, -61)},
			{"g09", new AvatarPartsData(141, -54, -77)},
			{"h09", new AvatarPartsData(SmileAvatarDefine.MOTION_SWEEP, -66, -74)},
			{"g08d", new AvatarPartsData(139, -138, -106)},
			{"g08", new AvatarPartsData(138, -138, -106)},
			{"h08", new AvatarPartsData(137, -94, -106)},
			{"g07", new AvatarPartsData(SmileAvatarDefine.MOTION_DANCE2, -50, -62)},
			{"h07", new AvatarPartsData(135, -82, -76)},
			{"j07", new AvatarPartsData(134, -74, -69)},
			{"i07", new AvatarPartsData(133, -74, -93)},
			{"j06", new AvatarPartsData(SmileAvatarDefine.MOTION_DANCE1, -74, -69)},
			{"i06", new AvatarPartsData(131, -74, -93)},
			{"j05", new AvatarPartsData(130, -48, -52)},
			{"i05", new AvatarPartsData(129, -24, -52)},
			{"j04", new AvatarPartsData(SmileAvatarDefine.MOTION_POSE2, -48, -52)},
			{"i04", new AvatarPartsData(127, -24, -52)},
			{"j03", new AvatarPartsData(126, -48, -52)},
			{"i03", new AvatarPartsData(125, -24, -52)},
			{"j02", new AvatarPartsData(SmileAvatarDefine.MOTION_POSE1, -48, -52)},
			{"i02", new AvatarPartsData(123, -24, -54)},
			{"j", new AvatarPartsData(122, -21, -39)},
			{"i", new AvatarPartsData(121, -12, -31)},
			{"j01", new AvatarPartsData(SmileAvatarDefine.MOTION_KANPAI, -48, -52)},
			{"i01", new AvatarPartsData(119, -24, -52)},
			{"j11", new AvatarPartsData(118, -48, -52)},
			{"i11", new AvatarPartsData(117, -24, -52)},
			{"j10", new AvatarPartsData(SmileAvatarDefine.MOTION_SHOCK2, -48, -52)},
			{"i10", new AvatarPartsData(115, -24, -52)},
			{"j09", new AvatarPartsData(114, -48, -52)},
			{"i09", new AvatarPartsData(113, -24, -52)},
			{"j08", new AvatarPartsData(SmileAvatarDefine.MOTION_SHOCK1, -48, -52)},
			{"i08", new AvatarPartsData(111, -24, -52)},
			{"i12", new AvatarPartsData(110, -24, -52)},
			{"h13", new AvatarPartsData(109, -104, -106)},
			{"h06", new AvatarPartsData(SmileAvatarDefine.MOTION_CROP, -106, -76)},
			{"g06", new AvatarPartsData(107, -30, -24)},
			{"h12", new AvatarPartsData(106, -104, -106)},
			{"h05", new AvatarPartsData(105, -104, -106)},
			{"g05", new AvatarPartsData(SmileAvatarDefine.MOTION_WATER, -30, -24)},
			{"g04", new AvatarPartsData(103, -50, -26)},
			{"h03", new AvatarPartsData(102, -29, -23)},
			{"h04", new AvatarPartsData(101, -29, -23)},
			{"g03", new AvatarPartsData(SmileAvatarDefine.MOTION_SEED, -28, -25)},
			{"h", new AvatarPartsData(99, -24, -24)},
			{"g", new AvatarPartsData(98, -24, -7)},
			{"f07", new AvatarPartsData(97, -53, -46)},
			{"e07", new AvatarPartsData(SmileAvatarDefine.MOTION_BATH, -69, -98)},
			{"f06", new AvatarPartsData(95, -53, -46)},
			{"e06", new AvatarPartsData(94, -69, -98)},
			{"f05", new AvatarPartsData(93, -53, -54)},
			{"e05", new AvatarPartsData(SmileAvatarDefine.MOTION_BED, -28, -56)},
			{"f04", new AvatarPartsData(91, -45, -55)},
			{"e04", new AvatarPartsData(90, -24, -59)},
			{"f03", new AvatarPartsData(89, -45, -55)},
			{"e03", new AvatarPartsData(SmileAvatarDefine.MOTION_SEIZA2, -24, -59)},
			{"f02", new AvatarPartsData(87, -49, -59)},
			{"e02", new AvatarPartsData(86, -24, -59)},
			{"f", new AvatarPartsData(85, -22, -39)},
			{"e", new AvatarPartsData(SmileAvatarDefine.MOTION_SIT2, -13, -29)},
			{"f01", new AvatarPartsData(83, -50, -58)},
			{"e01", new AvatarPartsData(82, -71, -98)},
			{"f11", new AvatarPartsData(81, -50, -58)},
			{"e11", new AvatarPartsData(SmileAvatarDefine.MOTION_SEIZA, -71, -98)},
			{"f10", new AvatarPartsData(79, -50, -58)},
			{"e10", new AvatarPartsData(78, -71, -98)},
			{"f09", new AvatarPartsData(77, -50, -58)},
			{"e09", new AvatarPartsData(SmileAvatarDefine.MOTION_SIT, -71, -98)},
			{"f08", new AvatarPartsData(75, -50, -58)},
			{"e08", new AvatarPartsData(74, -71, -98)},
			{"e12", new AvatarPartsData(73, -71, -98)},
			{"g01", new AvatarPartsData(SmileAvatarDefine.MOTION_SWEAT, -138, -106)},
			{"h23", new AvatarPartsData(71, -82, -76)},
			{"h02", new AvatarPartsData(70, -94, -106)},
			{"h22", new AvatarPartsData(69, -86, -94)},
			{"h21", new AvatarPartsData(SmileAvatarDefine.MOTION_SNOOZE, -138, -106)},
			{"h01", new AvatarPartsData(67, -138, -106)},
			{"d09d", new AvatarPartsData(66, -111, -112)},
			{"d09r", new AvatarPartsData(65, -111, -112)},
			{"d09", new AvatarPartsData(SmileAvatarDefine.MOTION_SLEEPY, -111, -112)},
			{"c09", new AvatarPartsData(63, -91, -93)},
			{"b09", new AvatarPartsData(62, -127, -114)},
			{"d08d", new AvatarPartsData(61, -64, -65)},
			{"d08", new AvatarPartsData(SmileAvatarDefine.MOTION_CHEER, -64, -65)},
			{"c08", new AvatarPartsData(59, -62, -50)},
			{"b08", new AvatarPartsData(58, -116, -103)},
			{"d07", new AvatarPartsData(57, -73, -65)},
			{"c07", new AvatarPartsData(SmileAvatarDefine.MOTION_CRY, -63, -110)},
			{"b07", new AvatarPartsData(55, -55, -67)},
			{"d06", new AvatarPartsData(54, -57, -65)},
			{"c06", new AvatarPartsData(53, -42, -56)},
			{"b06", new AvatarPartsData(SmileAvatarDefine.MOTION_LAUGH, -58, -67)},
			{"d05", new AvatarPartsData(51, -69, -65)},
			{"c05", new AvatarPartsData(50, -47, -56)},
			{"b05", new AvatarPartsData(49, -70, -67)},
			{"d", new AvatarPartsData(SmileAvatarDefine.MOTION_ANGRY, -16, -23)},
			{"c", new AvatarPartsData(47, -16, -24)},
			{"b", new AvatarPartsData(46, -17, -32)},
			{"b10", new AvatarPartsData(45, -109, -105)},
			{"d04", new AvatarPartsData(SmileAvatarDefine.MOTION_SURPRISE, -54, -89)},
			{"c04", new AvatarPartsData(43, -68, -82)},
			{"b04", new AvatarPartsData(42, -59, -97)},
			{"d03", new AvatarPartsData(41, -54, -79)},
			{"c03", new AvatarPartsData(SmileAvatarDefine.MOTION_QUESTION, -100, -103)},
			{"b03", new AvatarPartsData(39, -109, -105)},
			{"d02", new AvatarPartsData(38, -61, -88)},
			{"c02", new AvatarPartsData(37, -101, -86)},
			{"b02", new AvatarPartsData(SmileAvatarDefine.MOTION_CLAP, -109, -105)},
			{"d01r", new AvatarPartsData(35, -111, -95)},
			{"d01", new AvatarPartsData(34, -111, -95)},
			{"c01", new AvatarPartsData(33, -62, -80)},
			{"b01", new AvatarPartsData(SmileAvatarDefine.MOTION_THANK, -59, -97)},
			{"g18", new AvatarPartsData(31, -75, -78)},
			{"g17", new AvatarPartsData(30, -75, -78)},
			{"g16", new AvatarPartsData(29, -86, -94)},
			{"g00", new AvatarPartsData(SmileAvatarDefine.MOTION_BYE, -138, -106)},
			{"h19", new AvatarPartsData(27, -104, -94)},
			{"h18", new AvatarPartsData(26, -82, -76)},
			{"h17", new AvatarPartsData(25, -138, -106)},
			{"h16", new AvatarPartsData(SmileAvatarDefine.MOTION_BOW, -86, -94)},
			{"h00", new AvatarPartsData(23, -138, -106)},
			{"k05", new AvatarPartsData(22, -82, -118)},
			{"k04", new AvatarPartsData(21, -137, -118)},
			{"k03", new AvatarPartsData(SmileAvatarDefine.MOTION_JOY, -137, -147)},
			{"k02", new AvatarPartsData(19, -101, -41)},
			{"k01", new AvatarPartsData(18, -101, -41)},
			{"g21", new AvatarPartsData(17, -138, -106)},
			{"k00", new AvatarPartsData(SmileAvatarDefine.MOTION_WALK3, -114, -118)},
			{"h25", new AvatarPartsData(15, -138, -106)},
			{"h24", new AvatarPartsData(14, -138, -106)},
			{"n00", new AvatarPartsData(13, -139, SmileAvatarDefine.MOTION_CRY)},
			{"d00", new AvatarPartsData(SmileAvatarDefine.MOTION_WALK2, -165, 41)},
			{"a", new AvatarPartsData(11, -36, -16)},
			{"h02a", new AvatarPartsData(10, -138, -106)},
			{"h01a", new AvatarPartsData(9, -138, -106)},
			{"k01a", new AvatarPartsData(8, -114, -117)},
			{"g02a", new AvatarPartsData(7, -60, -77)},
			{"d01a", new AvatarPartsData(6, -111, -112)},
			{"n01a", new AvatarPartsData(5, -167, -111)},
			{"g01a", new AvatarPartsData(4, -138, -106)},
			{"a02", new AvatarPartsData(3, -134, -45)},
			{"a02a", new AvatarPartsData(2, -134, -45)},
			{"a01", new AvatarPartsData(1, -134, -45)},
			{"a01a", new AvatarPartsData(0, -134, -45)}
		};

		/// <summary>
		/// A second per-key table in the same form, counting down from 225 to 0. Its key set
		/// differs from layerInfo0: it adds keys such as "g92a", "k33", "k35", "d11" and "effect91"
		/// to "effect94". It has none of the keys in eyeParts, eyebrowParts, noseParts, mouthParts
		/// or cheekParts, so looking up "q01" or "o01" here finds nothing. Keys present in both
		/// tables can carry different numbers: "d00" is (12, -165, 41) in layerInfo0 but (209, -82,
		/// 25) here.
		/// </summary>
		public static Dictionary<string, AvatarPartsData> layerInfo1 = new Dictionary<string, AvatarPartsData>()
		{
			{"emoticon", new AvatarPartsData(225, -72, -72)},
			{"effect01", new AvatarPartsData(224, -48, -48)},
			{"effect02", new AvatarPartsData(223, -48, -48)},
			{"effect03", new AvatarPartsData(222, -48, -48)},
			{"effect04", new AvatarPartsData(221, -48, -48)},
			{"a92a", new AvatarPartsData(220, -134, -45)},
			{"a92", new AvatarPartsData(219, -134, -45)},
			{"a91a", new AvatarPartsData(218, -134, -45)},
			{"a91", new AvatarPartsData(217, -134, -45)},
			{"g92a", new AvatarPartsData(216, -139, -106)},
			{"n91a", new AvatarPartsData(215, -164, -113)},
			{"d91a", new AvatarPartsData(214, -110, -112)},
			{"g91a", new AvatarPartsData(213, -61, -77)},
			{"k91a", new AvatarPartsData(212, -112, -118)},
			{"h92a", new AvatarPartsData(211, -139, -106)},
			{"h91a", new AvatarPartsData(210, -139, -106)},
			{"d00", new AvatarPartsData(209, -82, 25)},
			{"n00", new AvatarPartsData(208, -220, -116)},
			{"arm2", new AvatarPartsData(207, 0, 0)},
			{"h24", new AvatarPartsData(206, -139, -106)},
			{"h25", new AvatarPartsData(205, -139, -106)},
			{"g21", new AvatarPartsData(204, -139, -106)},
			{"k00", new AvatarPartsData(203, -112, -118)},
			{"g22", new AvatarPartsData(202, -100, -94)},
			{"k31", new AvatarPartsData(201, -138, -41)},
			{"k30", new AvatarPartsData(200, -138, -41)},
			{"k05", new AvatarPartsData(199, -119, -118)},
			{"k04", new AvatarPartsData(198, -6, -118)},
			{"k38", new AvatarPartsData(197, -112, -118)},
			{"k03", new AvatarPartsData(196, -138, -147)},
			{"k35", new AvatarPartsData(195, -85, -96)},
			{"g16", new AvatarPartsData(194, -87, -94)},
			{"g17", new AvatarPartsData(193, -76, -78)},
			{"g00", new AvatarPartsData(192, -139, -106)},
			{"h00", new AvatarPartsData(191, -139, -106)},
			{"h16", new AvatarPartsData(190, -87, -94)},
			{"h17", new AvatarPartsData(189, -139, -106)},
			{"h19", new AvatarPartsData(188, -105, -94)},
			{"k33", new AvatarPartsData(187, -138, -45)},
			{"d01r", new AvatarPartsData(186, -110, -95)},
			{"d01", new AvatarPartsData(185, -110, -95)},
			{"d08d", new AvatarPartsData(184, -110, -112)},
			{"d08", new AvatarPartsData(183, -110, -95)},
			{"c08", new AvatarPartsData(182, -64, -62)},
			{"d07", new AvatarPartsData(181, -57, -65)},
			{"c07", new AvatarPartsData(180, -55, -109)},
			{"d06", new AvatarPartsData(179, -57, -65)},
			{"c06", new AvatarPartsData(178, -34, -56)},
			{"d05", new AvatarPartsData(177, -57, -65)},
			{"c05", new AvatarPartsData(176, -35, -56)},
			{"g15", new AvatarPartsData(175, -103, -92)},
			{"g14", new AvatarPartsData(174, -103, -92)},
			{"g13", new AvatarPartsData(173, -73, -77)},
			{"g12", new AvatarPartsData(172, -73, -77)},
			{"b08", new AvatarPartsData(171, -104, -103)},
			{"b07", new AvatarPartsData(170, -52, -72)},
			{"b06", new AvatarPartsData(169, -52, -72)},
			{"b05", new AvatarPartsData(168, -52, -72)},
			{"d", new AvatarPartsData(167, -16, -23)},
			{"c", new AvatarPartsData(166, -16, -24)},
			{"b", new AvatarPartsData(165, -19, -32)},
			{"d09d", new AvatarPartsData(164, -110, -112)},
			{"d09r", new AvatarPartsData(163, -110, -112)},
			{"d09", new AvatarPartsData(162, -110, -112)},
			{"c09", new AvatarPartsData(161, -72, -87)},
			{"b09", new AvatarPartsData(160, -83, -92)},
			{"b10", new AvatarPartsData(159, -104, -111)},
			{"d04", new AvatarPartsData(158, -50, -88)},
			{"c04", new AvatarPartsData(157, -57, -92)},
			{"b04", new AvatarPartsData(156, -55, -93)},
			{"d03", new AvatarPartsData(155, -46, -88)},
			{"c03", new AvatarPartsData(154, -58, -104)},
			{"b03", new AvatarPartsData(153, -69, -103)},
			{"d02", new AvatarPartsData(SmileAvatarDefine.MOTION_CROP2, -48, -88)},
			{"c02", new AvatarPartsData(151, -56, -113)},
			{"b02", new AvatarPartsData(150, -104, -111)},
			{"k22", new AvatarPartsData(149, -118, -41)},
			{"k21", new AvatarPartsData(SmileAvatarDefine.MOTION_DANCE4, -73, -34)},
			{"k20", new AvatarPartsData(147, -83, -23)},
			{"k19", new AvatarPartsData(146, -81, -18)},
			{"k10", new AvatarPartsData(145, -81, -18)},
			{"k", new AvatarPartsData(SmileAvatarDefine.MOTION_DANCE3, -89, -33)},
			{"k07", new AvatarPartsData(143, -9, -41)},
			{"k06", new AvatarPartsData(142, -3, -34)},
			{"k23", new AvatarPartsData(141, -88, -18)},
			{"k09", new AvatarPartsData(SmileAvatarDefine.MOTION_SWEEP, -21, -76)},
			{"k08", new AvatarPartsData(139, -19, -110)},
			{"k24", new AvatarPartsData(138, -119, -118)},
			{"k29", new AvatarPartsData(137, -94, -25)},
			{"k37", new AvatarPartsData(SmileAvatarDefine.MOTION_DANCE2, -139, -93)},
			{"k32", new AvatarPartsData(135, -115, -117)},
			{"h20", new AvatarPartsData(134, -139, -106)},
			{"g20", new AvatarPartsData(133, -139, -106)},
			{"h11", new AvatarPartsData(SmileAvatarDefine.MOTION_DANCE1, -139, -106)},
			{"g11", new AvatarPartsData(131, -103, -77)},
			{"g10", new AvatarPartsData(130, -101, -106)},
			{"h10", new AvatarPartsData(129, -83, -61)},
			{"g09", new AvatarPartsData(SmileAvatarDefine.MOTION_POSE2, -55, -77)},
			{"h09", new AvatarPartsData(127, -84, -106)},
			{"g08", new AvatarPartsData(126, -139, -106)},
			{"h08", new AvatarPartsData(125, -95, -106)},
			{"g07", new AvatarPartsData(SmileAvatarDefine.MOTION_POSE1, -51, -62)},
			{"h07", new AvatarPartsData(123, -83, -76)},
			{"f07", new AvatarPartsData(122, -60, -70)},
			{"e07", new AvatarPartsData(121, -68, -94)},
			{"f06", new AvatarPartsData(SmileAvatarDefine.MOTION_KANPAI, -60, -70)},
			{"e06", new AvatarPartsData(119, -68, -94)},
			{"f05", new AvatarPartsData(118, -54, -53)},
			{"e05", new AvatarPartsData(117, -27, -53)},
			{"f04", new AvatarPartsData(SmileAvatarDefine.MOTION_SHOCK2, -54, -53)},
			{"e04", new AvatarPartsData(115, -27, -53)},
			{"f03", new AvatarPartsData(114, -54, -53)},
			{"e03", new AvatarPartsData(113, -27, -53)},
			{"f02", new AvatarPartsData(SmileAvatarDefine.MOTION_SHOCK1, -54, -53)},
			{"e02", new AvatarPartsData(111, -27, -53)},
			{"f", new AvatarPartsData(110, -22, -33)},
			{"e", new AvatarPartsData(109, -12, -31)},
			{"f01", new AvatarPartsData(SmileAvatarDefine.MOTION_CROP, -58, -53)},
			{"e01", new AvatarPartsData(107, -35, -53)},
			{"f11", new AvatarPartsData(106, -58, -53)},
			{"e11", new AvatarPartsData(105, -35, -53)},
			{"f10", new AvatarPartsData(SmileAvatarDefine.MOTION_WATER, -58, -53)},
			{"e10", new AvatarPartsData(103, -35, -53)},
			{"f09", new AvatarPartsData(102, -58, -53)},
			{"e09", new AvatarPartsData(101, -35, -53)},
			{"f08", new AvatarPartsData(SmileAvatarDefine.MOTION_SEED, -58, -53)},
			{"e08", new AvatarPartsData(99, -35, -53)},
			{"e12", new AvatarPartsData(98, -35, -53)},
			{"h13", new AvatarPartsData(97, -105, -106)},
			{"h06", new AvatarPartsData(SmileAvatarDefine.MOTION_BATH, -111, -76)},
			{"g06", new AvatarPartsData(95, -31, -24)},
			{"h12", new AvatarPartsData(94, -105, -106)},
			{"h05", new AvatarPartsData(93, -105, -106)},
			{"g05", new AvatarPartsData(SmileAvatarDefine.MOTION_BED, -31, -24)},
			{"g04", new AvatarPartsData(91, -51, -26)},
			{"h03", new AvatarPartsData(90, -30, -23)},
			{"h04", new AvatarPartsData(89, -30, -23)},
			{"g03", new AvatarPartsData(SmileAvatarDefine.MOTION_SEIZA2, -29, -25)},
			{"h", new AvatarPartsData(87, -25, -24)},
			{"g", new AvatarPartsData(86, -26, -7)},
			{"d11", new AvatarPartsData(85, -122, -118)},
			{"j07", new AvatarPartsData(SmileAvatarDefine.MOTION_SIT2, -34, -46)},
			{"i07", new AvatarPartsData(83, -61, -98)},
			{"j06", new AvatarPartsData(82, -34, -46)},
			{"i06", new AvatarPartsData(81, -61, -98)},
			{"j05", new AvatarPartsData(SmileAvatarDefine.MOTION_SEIZA, -54, -54)},
			{"i05", new AvatarPartsData(79, -28, -50)},
			{"j04", new AvatarPartsData(78, -54, -54)},
			{"i04", new AvatarPartsData(77, -28, -50)},
			{"j03", new AvatarPartsData(SmileAvatarDefine.MOTION_SIT, -54, -54)},
			{"i03", new AvatarPartsData(75, -28, -50)},
			{"j02", new AvatarPartsData(74, -54, -54)},
			{"i02", new AvatarPartsData(73, -28, -50)},
			{"j", new AvatarPartsData(SmileAvatarDefine.MOTION_SWEAT, -20, -39)},
			{"i", new AvatarPartsData(71, -11, -29)},
			{"j01", new AvatarPartsData(70, -54, -54)},
			{"i01", new AvatarPartsData(69, -28, -50)},
			{"j11", new AvatarPartsData(SmileAvatarDefine.MOTION_SNOOZE, -54, -54)},
			{"i11", new AvatarPartsData(67, -28, -50)},
			{"j10", new AvatarPartsData(66, -54, -54)},
			{"i10", new AvatarPartsData(65, -28, -50)},
			{"j09", new AvatarPartsData(SmileAvatarDefine.MOTION_SLEEPY, -54, -54)},
			{"i09", new AvatarPartsData(63, -28, -50)},
			{"j08", new AvatarPartsData(62, -54, -54)},
			{"i08", new AvatarPartsData(61, -28, -50)},
			{"i12", new AvatarPartsData(SmileAvatarDefine.MOTION_CHEER, -28, -50)},
			{"g01", new AvatarPartsData(59, -139, -106)},
			{"h23", new AvatarPartsData(58, -83, -76)},
			{"h02", new AvatarPartsData(57, -95, -106)},
			{"h22", new AvatarPartsData(SmileAvatarDefine.MOTION_CRY, -87, -94)},
			{"h21", new AvatarPartsData(55, -139, -106)},
			{"h01", new AvatarPartsData(54, -139, -106)},
			{"n09d", new AvatarPartsData(53, -164, -113)},
			{"n09r", new AvatarPartsData(SmileAvatarDefine.MOTION_LAUGH, -164, -113)},
			{"n09", new AvatarPartsData(51, -164, -113)},
			{"m09", new AvatarPartsData(50, -130, -94)},
			{"l09", new AvatarPartsData(49, -95, -115)},
			{"n08d", new AvatarPartsData(SmileAvatarDefine.MOTION_ANGRY, -37, -66)},
			{"n08", new AvatarPartsData(47, -37, -66)},
			{"m08", new AvatarPartsData(46, -30, -51)},
			{"l08", new AvatarPartsData(45, -32, -104)},
			{"n07", new AvatarPartsData(SmileAvatarDefine.MOTION_SURPRISE, -37, -66)},
			{"m07", new AvatarPartsData(43, -31, -111)},
			{"l07", new AvatarPartsData(42, -35, -68)},
			{"n06", new AvatarPartsData(41, -37, -66)},
			{"m06", new AvatarPartsData(SmileAvatarDefine.MOTION_QUESTION, -21, -57)},
			{"l06", new AvatarPartsData(39, -35, -68)},
			{"n05", new AvatarPartsData(38, -37, -66)},
			{"m05", new AvatarPartsData(37, -26, -57)},
			{"l05", new AvatarPartsData(SmileAvatarDefine.MOTION_CLAP, -30, -68)},
			{"n", new AvatarPartsData(35, -9, -25)},
			{"m", new AvatarPartsData(34, -6, -25)},
			{"l", new AvatarPartsData(33, -5, -32)},
			{"l10", new AvatarPartsData(SmileAvatarDefine.MOTION_THANK, -27, -115)},
			{"n04", new AvatarPartsData(31, -34, -89)},
			{"m04", new AvatarPartsData(30, -35, -83)},
			{"l04", new AvatarPartsData(29, -35, -97)},
			{"n03", new AvatarPartsData(SmileAvatarDefine.MOTION_BYE, -34, -89)},
			{"m03", new AvatarPartsData(27, -37, -105)},
			{"l03", new AvatarPartsData(26, -28, -114)},
			{"n02", new AvatarPartsData(25, -42, -89)},
			{"m02", new AvatarPartsData(SmileAvatarDefine.MOTION_BOW, -37, -112)},
			{"l02", new AvatarPartsData(23, -27, -115)},
			{"g19", new AvatarPartsData(22, -80, -77)},
			{"n01r", new AvatarPartsData(21, -108, -96)},
			{"n01", new AvatarPartsData(SmileAvatarDefine.MOTION_JOY, -108, -96)},
			{"m01", new AvatarPartsData(19, -29, -81)},
			{"l01", new AvatarPartsData(18, -35, -98)},
			{"k36", new AvatarPartsData(17, -87, -136)},
			{"k39", new AvatarPartsData(SmileAvatarDefine.MOTION_WALK3, -6, -118)},
			{"a", new AvatarPartsData(15, -36, -16)},
			{"h02a", new AvatarPartsData(14, -139, -106)},
			{"h01a", new AvatarPartsData(13, -139, -106)},
			{"k01a", new AvatarPartsData(SmileAvatarDefine.MOTION_WALK2, -115, -117)},
			{"g02a", new AvatarPartsData(11, -139, -106)},
			{"d01a", new AvatarPartsData(10, -110, -112)},
			{"n01a", new AvatarPartsData(9, -164, -113)},
			{"g01a", new AvatarPartsData(8, -139, -106)},
			{"a02", new AvatarPartsData(7, -134, -45)},
			{"a02a", new AvatarPartsData(6, -134, -45)},
			{"a01", new AvatarPartsData(5, -134, -45)},
			{"a01a", new AvatarPartsData(4, -134, -45)},
			{"effect91", new AvatarPartsData(3, -48, -48)},
			{"effect92", new AvatarPartsData(2, -48, -48)},
			{"effect93", new AvatarPartsData(1, -48, -48)},
			{"effect94", new AvatarPartsData(0, -48, -48)}
		};

		/// <summary>
		/// Maps a part key to a partner key. Most entries come in pairs that undo each other: "l06"
		/// gives "b06" and "b06" gives "l06", and "q01" gives "r01" and back. Keys such as "g08" or
		/// "k23" map to themselves, so two lookups return the starting key. The exceptions are
		/// "n09", "d09", "n01" and "d01", whose targets carry an "r" suffix: "n09" gives "d09r",
		/// which is not a key here, so a second lookup with the indexer throws
		/// KeyNotFoundException. Unlisted keys such as "h01" have no partner.
		/// </summary>
		public static Dictionary<string, string> rInfo = new Dictionary<string, string>()
		{ 
			{"n09", "d09r"}, {"d09", "n09r"}, {"n01", "d01r"}, {"d01", "n01r"},
			{"g08", "g08"}, {"g13", "g13"},
			{"n06", "d06"}, {"m06", "c06"}, {"l06", "b06"}, {"d06", "n06"}, {"c06", "m06"}, {"b06", "l06"},
			{"g04", "g04"}, {"g07", "g07"}, {"g12", "g12"},
			{"n05", "d05"}, {"m05", "c05"}, {"l05", "b05"}, {"d05", "n05"}, {"c05", "m05"}, {"b05", "l05"},
			{"k32", "k32"}, {"k30", "k30"},
			{"r05", "q05"}, {"r04", "q04"}, {"r03", "q03"}, {"r02", "q02"}, {"r01", "q01"}, {"k17", "k16"},
			{"q05", "r05"}, {"q04", "r04"}, {"q03", "r03"}, {"q02", "r02"}, {"q01", "r01"}, {"k16", "k17"},
			{"k23", "k23"}, {"k10", "k10"}, {"k13", "k13"},
		};
		
		/// <summary>
		/// Twelve eye keys, all present in layerInfo0 and in rInfo. Each maps in rInfo to another
		/// member of this array ("r05" to "q05", "k16" to "k17" and back), so the set is closed
		/// under that mapping.
		/// </summary>
		public static string[] eyeParts = {"r01" , "r02" , "r03" , "r04" , "r05" , "q01" , "q02" , "q03" , "q04" , "q05" , "k16" , "k17"};
		/// <summary>
		/// Holds the same keys as EyebrowColorParts; neither key has an rInfo entry.
		/// </summary>
		public static string[] eyebrowParts = {"s01" , "t01"};
		/// <summary>
		/// The only nose key. It has no colour palette and no rInfo entry.
		/// </summary>
		public static string[] noseParts = {"p01"};
		/// <summary>
		/// Four mouth keys, of which only "o01" and "o04" are also in MouthColorParts. None of the
		/// four has an rInfo entry.
		/// </summary>
		public static string[] mouthParts = {"o01" , "o02" , "o03" , "o04"};
		/// <summary>
		/// Both keys are in layerInfo0 but not in layerInfo1, and neither is in rInfo, which lists
		/// "k10" and "k13" but not "k11" or "k12".
		/// </summary>
		public static string[] cheekParts = {"k11" , "k12"};


	}
}
