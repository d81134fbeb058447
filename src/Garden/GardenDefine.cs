/*
 * Shared constants and helpers for the garden screens. The file-name helpers build asset names
 * from ids, and the tree and island names pick a day or night suffix from
 * Common.StaticManager.IsNight. The class also holds fixed positions, timings, ids and NGUI popup
 * texts. The GetHashMoveTo methods each build an iTween argument table that moves an avatar to one
 * fixed local point. Each table is a static Hashtable filled on its first call and returned by
 * reference afterwards, so every caller shares and mutates the same instance. BootModeEx maps
 * BootMode values to display strings and back.
 */
namespace Garden{
	//各クラスで共有する部分などを定義
	public static class GardenDefine{
		/// <summary>
		/// Example: npc_id 12 and npc_branch_id 3 give "npc_12_3_disp.pvr"; a null data throws
		/// NullReferenceException.
		/// </summary>
		public static string GetAnimalDispFileName( Data.NpcData data ){
			return "npc_" + data.npc_id + "_" + data.npc_branch_id + "_disp.pvr";
		}
		
		
		public static string GetEventTitleFileName( string strEventID ){
			return "event_title_" + strEventID;
		}
		
		public static string GetEventTreeFileName( string strEventID ){
			// The suffix is read from IsNight at call time, so a name built before the day/night
			// flag changes keeps the old variant; "abc" at night gives "tree_abc_night".
			return Common.StaticManager.IsNight ? "tree_" + strEventID + "_night" : "tree_" + strEventID + "_day";
		}
		
		public static string GetEventIslandFileName( string strEventID ){
			return Common.StaticManager.IsNight ? "island_" + strEventID + "_night" : "island_" + strEventID + "_day";
		}
		
		public static string GetCropFileName( string strCropId ){
			return "crop_" + strCropId + "_disp";
		}
		
		public static string GetBalloonFileName( string strEventID ){
			return "balloon_" + strEventID;
		}
		
		public static string GetBalloonTimeFileName( string strEventID ){
			return "balloon_time_" + strEventID;
		}
		
		// PreferenceKeys
		public static readonly string PPKEY_HARVEST_EVENT_ENABLED_PUSH = "GARDEN_HARVEST_EVENT_ENABLED_PUSH";
		public static readonly string PPKEY_HARVEST_EVENT_NEXT_HARVEST_TIME = "GARDEN_HARVEST_EVENT_SECOND_TO_HARVEST";
		public static readonly string PPKEY_TUTORIAL_CHECK_ANIMAL_LIST = "TUTORIAL_CHECK_ANIMAL_LIST";
		
		/// <summary>
		/// These keys match the "oncomplete", "x", "y" and "time" entries that the GetHashMoveTo
		/// methods below write as literals, so a caller can read or overwrite those entries through
		/// the constants.
		/// </summary>
		public static readonly string HASH_KEY_ON_COMPLETE_DIG = "oncomplete"; 
		public static readonly string HASH_KEY_X = "x";
		public static readonly string HASH_KEY_Y = "y";
		public static readonly string HASH_KEY_TIME = "time";
		
		public static readonly UnityEngine.Vector3	POS_AVATAR_HOME		= new UnityEngine.Vector3(-10, 365, 0);
		public static readonly UnityEngine.Vector3	POS_AVATAR_ANIMAL	= new UnityEngine.Vector3(-155, 325, 0);
		
		public static readonly UnityEngine.Vector3	POS_ANIMAL_HOME		= new UnityEngine.Vector3(190, 158, 0);
		public static readonly UnityEngine.Vector3	POS_ANIMAL_ANIMAL	= new UnityEngine.Vector3(-10, 365, 0);
		
		public static readonly UnityEngine.Vector3 POS_TWEEN_CLOUD_FROM = new UnityEngine.Vector3(640 , 315, 0);
		public static readonly UnityEngine.Vector3 POS_TWEEN_CLOUD_TO   = new UnityEngine.Vector3(640 , 315, 0);
		
		public static readonly UnityEngine.Vector2 POS_SPRITE_PIVOT_CENTER = new UnityEngine.Vector2(0.5f, 0.5f);
	
		public static readonly float POS_EFFECT_CROP_BEACH_X = -183;
		public static readonly float POS_EFFECT_CROP_BEACH_Y =  284;
		
		public static readonly float POS_EFFECT_CROP_TREE_X =  -140;
		public static readonly float POS_EFFECT_CROP_TREE_Y = 	630;
		
		public static readonly float POS_BALLOON_UP_Y 		= -30;
		
		public static readonly float VALUE_FADE_DECISION				= 0.5f;
		public static readonly float VALUE_SUM_DELTA_TIME_DEFAULT		= 0.0f;
		
		public static readonly float VALUE_DELAY_START_BALLOON_TWEEN	= 2.0f;
		public static readonly float VALUE_DELAY_REVERSE_BALLOON_TWEEN	= 5.0f;
		
		public static readonly uint  VALUE_EVENT_GET_LIST_FROM			= 0;
		public static readonly uint	 VALUE_EVENT_GET_LIST_COUNT			= 5;
		
		public static readonly int NUM_GARDEN_FLAG_AVATAR = 0;
		public static readonly int NUM_GARDEN_FLAG_ANIMAL = 1;
		
		public static readonly int NUM_BGM_HOME 		= 1;
		public static readonly int NUM_BGM_HOME_NIGHT 	= 2;
		public static readonly int NUM_BGM_OTHER 		= 3;
		public static readonly int NUM_BGM_OTHER_NIGHT 	= 4;
	
		public static readonly int NUM_LOAD_STATUS_DEFAULT				= 0;
		public static readonly int NUM_LOAD_STATUS_ANIMAL_LIST			= 1;
		public static readonly int NUM_LOAD_STATUS_ANIMAL_ISLAND		= 2;
		public static readonly int NUM_LOAD_STATUS_RETURN				= 3;
		public static readonly int NUM_LOAD_STATUS_ANIMAL_RELOAD		= 4;
		
		public static readonly int NUM_FRAME_GARDEN_KIRA 				= 10;
		
		
		public static readonly string NAME_SPRITE_BG = "house_morning";
		public static readonly string NAME_SPRITE_BG_NIGHT = "house_night";
		public static readonly string NAME_SPRITE_ISLAND = "img_island_morning";
		public static readonly string NAME_SPRITE_ISLAND_NIGHT = "img_island_night";
		public static readonly string NAME_SPRITE_TREE = "img_tree_morning";
		public static readonly string NAME_SPRITE_TREE_NIGHT = "img_tree_night";
		
		public static readonly string NAME_LIST_ITEM_ANIMAL_CONTENTS = "AnimalContents";
		
		public static readonly string NAME_BUTTON_OMIKUJI_BOX = "InarinBox";
		
		public static readonly string NAME_METHOD_COMPLETE_TWEEN_NPC = "CompleteTweenNPC";
		public static readonly string NAME_METHOD_COMPLETE_TWEEN_WATER = "CompleteTweenWater";
		public static readonly string NAME_METHOD_COMPLETE_TWEEN_CROP = "CompleteTweenCrop";
		public static readonly string NAME_METHOD_COMPLETE_TWEEN_CROP_PURCHASE = "CompleteTweenCropPurchase";
		public static readonly string NAME_METHOD_COMPLETE_TWEEN_HOME = "CompleteTweenHome";
		public static readonly string NAME_METHOD_COMPLETE_TWEEN_STAR = "CompTweenStar";

		public static readonly string NAME_PREFAB_LOADING_RINGS = "Prefabs/Common/LoadingRings";
		public static readonly string NAME_FILE_PASS_GARDEN_KIRA = "Garden/kira_";

		public static readonly int ID_NPC_INARIN = 100006;
		
		public static readonly string ID_EVENT_NOT_IN_SESSION = "0";
		
		/// <summary>
		/// Bracketed hex codes are NGUI label color tags, closed by "[-]", so these strings only
		/// render as intended in a UILabel with encoding enabled.
		/// </summary>
		public static readonly string POP_HERVEST = "[383C3C]収穫しました[-]";
		public static readonly string POP_GEM_SHORTAGE = "所持ジェムが不足しています。\n\nジェムショップへ\n移動しますか？";
		public static readonly string POP_GEM_PAY_FOR_HERVEST = "ジェム使用して\n今すぐ収穫します。[-]\n\n[EB5F5F]＜収穫量は３倍になります＞[-]\n\n[383C3C]今すぐ収穫しますか？\n\n［所持ジェム数］\n";
		public static readonly string POP_HERVEST_3TIMES = "[EB5F5F]収穫量３倍で収穫しました♪[-]";
		public static readonly string POP_ERROR_GO_TITLE = "エラーが発生しました。\nタイトル画面に戻ります。";
		/// <summary>
		/// Holds a {0} placeholder and must go through string.Format with the count before display.
		/// </summary>
		public static readonly string POP_REMAIN_COUNT = "残り{0}回"; 
		
		/// <summary>
		/// Each table backs exactly one GetHashMoveTo method; emptiness (Count &lt;= 0) is the only
		/// signal that it still needs its first fill.
		/// </summary>
		private static System.Collections.Hashtable hashNpc = new System.Collections.Hashtable();
		private static System.Collections.Hashtable hashWater = new System.Collections.Hashtable();
		private static System.Collections.Hashtable hashTree = new System.Collections.Hashtable();
		private static System.Collections.Hashtable hashEventTree = new System.Collections.Hashtable();
		private static System.Collections.Hashtable hashHome = new System.Collections.Hashtable();
		private static System.Collections.Hashtable hashOmikuji = new System.Collections.Hashtable();
		private static System.Collections.Hashtable hashDiet = new System.Collections.Hashtable();
		
		public static readonly float SPEED_AVATAR 	= 100f;
		
		/// <summary>
		/// ListItem_GardenAnimalList divides an animal's point by the per-heart value to decide how
		/// many hearts to show. It shows its max label only when point equals this total, so 500 /
		/// 100 gives five full hearts.
		/// </summary>
		public static readonly int NUM_ANIMAL_HEART_MAX			= 500;
		public static readonly int NUM_ANIMAL_EACH_HEART_MAX	= 100;
		
		public static readonly int NUM_STAR_GET_COUNT = 50;
		
		/// <summary>
		/// The first call adds all seven entries. Later calls recompute "time" from the avatar's
		/// current local position, overwrite "oncomplete" and swap "oncompletetarget". The returned
		/// table is the shared static one, so a later call changes what an earlier caller holds.
		/// </summary>
		public static System.Collections.Hashtable GetHashMoveToNPC( UnityEngine.GameObject avatarObj, UnityEngine.GameObject coroutineObj, string coroutineName ){
			if( hashNpc.Count <= 0 ){
				hashNpc.Add( "x", 100f );
				hashNpc.Add( "y", 225f );
				// Time is distance divided by SPEED_AVATAR, giving a constant speed with the
				// linear ease. For an avatar at (0, 0): the distance to (100, 225) is about 246.2,
				// so the time is about 2.46 s. The Vector3 arguments convert to Vector2, so z is
				// ignored.
				hashNpc.Add( "time", UnityEngine.Vector2.Distance( new UnityEngine.Vector3(100f, 225f, 0f), avatarObj.transform.localPosition ) / SPEED_AVATAR );
				// "islocal" makes iTween move in localPosition space, the same space the distance
				// above is measured in.
				hashNpc.Add( "islocal", true );
				hashNpc.Add( "easetype", iTween.EaseType.linear );
				hashNpc.Add( "oncomplete", coroutineName );
				hashNpc.Add( "oncompletetarget", coroutineObj );
			}else{
				hashNpc["time"] = UnityEngine.Vector2.Distance( new UnityEngine.Vector3(100f, 225f, 0f), avatarObj.transform.localPosition ) / SPEED_AVATAR;
				hashNpc["oncomplete"] = coroutineName;
				// Hashtable.Add throws ArgumentException on an existing key, so the old target is
				// removed first; the indexer would do the same replacement.
				hashNpc.Remove( "oncompletetarget" );
				hashNpc.Add( "oncompletetarget", coroutineObj );
			}
			return hashNpc;
		}
		
		/// <summary>
		/// Follows the same refresh pattern as GetHashMoveToNPC toward (-75, 425).
		/// GetHashMoveToEventSynthesis uses the same point but its own table, so the two never
		/// share entries.
		/// </summary>
		public static System.Collections.Hashtable GetHashMoveToWatter( UnityEngine.GameObject avatarObj, UnityEngine.GameObject coroutineObj, string coroutineName ){
			if( hashWater.Count <= 0 ){
				hashWater.Add( "x", -75f );
				hashWater.Add( "y", 425f );
				hashWater.Add( "time", UnityEngine.Vector2.Distance( new UnityEngine.Vector3(-75f, 425f, 0f), avatarObj.gameObject.transform.localPosition ) / SPEED_AVATAR );
				hashWater.Add( "islocal", true );
				hashWater.Add( "easetype", iTween.EaseType.linear );
				hashWater.Add( "oncomplete", coroutineName );
				hashWater.Add( "oncompletetarget", coroutineObj );
			}else{
				hashWater["time"] = UnityEngine.Vector2.Distance( new UnityEngine.Vector3(-75f, 425f, 0f), avatarObj.gameObject.transform.localPosition ) / SPEED_AVATAR;
				hashWater["oncomplete"] = coroutineName;
				hashWater.Remove( "oncompletetarget" );
				hashWater.Add( "oncompletetarget", coroutineObj );
			}
			return hashWater;
		}
		
		/// <summary>
		/// Unlike the NPC and water tables, later calls only replace "oncompletetarget". "time" and
		/// "oncomplete" keep the values from the first call, so the avatar position and
		/// coroutineName passed afterwards do not change them.
		/// </summary>
		public static System.Collections.Hashtable GetHashMoveToEventMembersCount( UnityEngine.GameObject avatarObj, UnityEngine.GameObject coroutineObj, string coroutineName ){
			if( hashTree.Count <= 0 ){
				hashTree.Add( "x", -114f );
				hashTree.Add( "y", 231f );
				hashTree.Add( "time", UnityEngine.Vector2.Distance( new UnityEngine.Vector3(-114f, 231f, 0f), avatarObj.transform.localPosition ) / SPEED_AVATAR );
				hashTree.Add( "islocal", true );
				hashTree.Add( "easetype", iTween.EaseType.linear );
				hashTree.Add( "oncomplete", coroutineName );
				hashTree.Add( "oncompletetarget", coroutineObj );
			}else{
				hashTree.Remove( "oncompletetarget" );
				hashTree.Add( "oncompletetarget", coroutineObj );
			}
			return hashTree;
		}
		
		/// <summary>
		/// Same first-fill-only pattern as GetHashMoveToEventMembersCount, toward (-75, 425); after
		/// the first call only "oncompletetarget" follows the arguments.
		/// </summary>
		public static System.Collections.Hashtable GetHashMoveToEventSynthesis( UnityEngine.GameObject avatarObj, UnityEngine.GameObject coroutineObj, string coroutineName ){
			if( hashEventTree.Count <= 0 ){
				hashEventTree.Add( "x", -75f );
				hashEventTree.Add( "y", 425f );
				hashEventTree.Add( "time", UnityEngine.Vector2.Distance( new UnityEngine.Vector3(-75f, 425f, 0f), avatarObj.transform.localPosition ) / SPEED_AVATAR );
				hashEventTree.Add( "islocal", true );
				hashEventTree.Add( "easetype", iTween.EaseType.linear );
				hashEventTree.Add( "oncomplete", coroutineName );
				hashEventTree.Add( "oncompletetarget", coroutineObj );
			}else{
				hashEventTree.Remove( "oncompletetarget" );
				hashEventTree.Add( "oncompletetarget", coroutineObj );
			}
			return hashEventTree;
		}
		
		/// <summary>
		/// Same first-fill-only pattern, toward (30, 382); "time" stays based on where the avatar
		/// stood at the first call.
		/// </summary>
		public static System.Collections.Hashtable GetHashMoveToHome( UnityEngine.GameObject avatarObj, UnityEngine.GameObject coroutineObj, string coroutineName ){
			if( hashHome.Count <= 0 ){
				hashHome.Add( "x", 30f );
				hashHome.Add( "y", 382f );
				hashHome.Add( "time", UnityEngine.Vector2.Distance( new UnityEngine.Vector3(30f, 382f, 0f), avatarObj.transform.localPosition ) / SPEED_AVATAR );
				hashHome.Add( "islocal", true );
				hashHome.Add( "easetype", iTween.EaseType.linear );
				hashHome.Add( "oncomplete", coroutineName );
				hashHome.Add( "oncompletetarget", coroutineObj );
			}else{
				hashHome.Remove( "oncompletetarget" );
				hashHome.Add( "oncompletetarget", coroutineObj );
			}
			return hashHome;
		}
		
		/// <summary>
		/// Same first-fill-only pattern, toward (80, 225).
		/// </summary>
		public static System.Collections.Hashtable GetHashMoveToOmikuji( UnityEngine.GameObject avatarObj, UnityEngine.GameObject coroutineObj, string coroutineName ){
			if( hashOmikuji.Count <= 0 ){
				hashOmikuji.Add( "x", 80f );
				hashOmikuji.Add( "y", 225f );
				hashOmikuji.Add( "time", UnityEngine.Vector2.Distance( new UnityEngine.Vector3(80f, 225f, 0f), avatarObj.transform.localPosition ) / SPEED_AVATAR );
				hashOmikuji.Add( "islocal", true );
				hashOmikuji.Add( "easetype", iTween.EaseType.linear );
				hashOmikuji.Add( "oncomplete", coroutineName );
				hashOmikuji.Add( "oncompletetarget", coroutineObj );
			}else{
				hashOmikuji.Remove( "oncompletetarget" );
				hashOmikuji.Add( "oncompletetarget", coroutineObj );
			}
			return hashOmikuji;
		}
		
		/// <summary>
		/// Same first-fill-only pattern, toward (80, 245), 20 units above the point used by
		/// GetHashMoveToOmikuji.
		/// </summary>
		public static System.Collections.Hashtable GetHashMoveToDiet( UnityEngine.GameObject avatarObj, UnityEngine.GameObject coroutineObj, string coroutineName ){
			if( hashDiet.Count <= 0 ){
				hashDiet.Add( "x", 80f );
				hashDiet.Add( "y", 245f );
				hashDiet.Add( "time", UnityEngine.Vector2.Distance( new UnityEngine.Vector3(80f, 245f, 0f), avatarObj.transform.localPosition ) / SPEED_AVATAR );
				hashDiet.Add( "islocal", true );
				hashDiet.Add( "easetype", iTween.EaseType.linear );
				hashDiet.Add( "oncomplete", coroutineName );
				hashDiet.Add( "oncompletetarget", coroutineObj );
			}else{
				hashDiet.Remove( "oncompletetarget" );
				hashDiet.Add( "oncompletetarget", coroutineObj );
			}
			return hashDiet;
		}
	}

	
	/// <summary>
	/// Extension methods that convert between BootMode values and display names; for the seven
	/// listed values the two methods are exact inverses.
	/// </summary>
	public static class BootModeEx
	{
		public static string ToStringName(this BootMode self)
		{
			switch(self){
			case BootMode.Jimuusa: return "じむうさ";
			case BootMode.Meeko: return "メーコ";
			case BootMode.Louie: return "ルーイ";
			case BootMode.Zenichi: return "ぜにいち";
			case BootMode.Mikeo: return "みけお";
			case BootMode.Inarin: return "イナリン";
			case BootMode.Mirco: return "ミルコ";
			// Any value not listed, including BootMode.Default, gives an empty string; ToBootMode
			// maps that back to BootMode.Default, so Default round-trips.
			default: return string.Empty;
			}
		}
		
		public static BootMode ToBootMode(this string self)
		{
			switch(self){
			case "じむうさ": return BootMode.Jimuusa;
			case "メーコ": return BootMode.Meeko;
			case "ルーイ": return BootMode.Louie;
			case "ぜにいち": return BootMode.Zenichi;
			case "みけお": return BootMode.Mikeo;
			case "イナリン": return BootMode.Inarin;
			case "ミルコ": return BootMode.Mirco;
			// Unmatched strings, including empty and null (a string switch sends null to default
			// without throwing), give BootMode.Default.
			default: return BootMode.Default;
			}
		}
	}
}
