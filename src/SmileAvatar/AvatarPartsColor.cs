/*
 * Holds one int colour choice per facial part. It is loaded from a Data.ColorData record or copied
 * from another instance, and written back as a new record by ConvertColorData.
 */
using System;

namespace SmileAvatar
{
	[Serializable]
	public class AvatarPartsColor
	{
		public int Skin { get; set; }
		public int Eye { get; set; }
		public int Eyebrow { get; set; }
		public int Mouth { get; set; }
		public int Cheek { get; set; }
		/// <summary>
		/// Maps to the record's mustache field in both Set and ConvertColorData.
		/// </summary>
		public int Hige { get; set; }

		public AvatarPartsColor() {}
		public AvatarPartsColor (Data.ColorData colorData) {
			Set (colorData);
		}
		public void Set(Data.ColorData colorData) {
			Skin = (int)colorData.skin;
			Eye = (int)colorData.eye;
			Eyebrow = (int)colorData.eyebrow;
			Mouth = (int)colorData.mouth;
			Cheek = (int)colorData.cheek;
			Hige = (int)colorData.mustache;
		}
		public void Set (AvatarPartsColor avatarPartsColor)
		{
			Skin = avatarPartsColor.Skin;
			Eye = avatarPartsColor.Eye;
			Eyebrow = avatarPartsColor.Eyebrow;
			Mouth = avatarPartsColor.Mouth;
			Cheek = avatarPartsColor.Cheek;
			Hige  = avatarPartsColor.Hige;
		}
		public void Clear() {
			Skin = 0;
			Eye = 0;
			Eyebrow = 0;
			Mouth = 0;
			Cheek = 0;
			Hige = 0;
		}
		/// <summary>
		/// Each int is cast to uint, so a value within int range that was read by Set comes back
		/// unchanged.
		/// </summary>
		public Data.ColorData ConvertColorData() {
			return new Data.ColorData () {
				skin = (uint)Skin,
				eye = (uint)Eye,
				eyebrow = (uint)Eyebrow,
				mouth = (uint)Mouth,
				cheek = (uint)Cheek,
				mustache = (uint)Hige
			};
		}
	}
}
