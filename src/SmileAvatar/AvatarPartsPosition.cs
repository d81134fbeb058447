/*
 * Holds one int placement value per facial part. There are no skin or mustache entries, unlike the
 * colour set. It is loaded from a Data.PositionData record or copied from another instance, and
 * written back by ConvertPositionData.
 */
using System;

namespace SmileAvatar
{
	[Serializable]
	public class AvatarPartsPosition
	{
		public int Eye { get; set; }
		public int Eyebrow { get; set; }
		public int Nose { get; set; }
		public int Mouth { get; set; }
		public int Cheek { get; set; }		// 頬

		public AvatarPartsPosition() {}
		public AvatarPartsPosition (Data.PositionData positionData) {
			Set (positionData);
		}
		public void Set(Data.PositionData positionData) {
			Eye = (int)positionData.eye;
			Eyebrow = (int)positionData.eyebrow;
			Nose = (int)positionData.nose;
			Mouth = (int)positionData.mouth;
			Cheek = (int)positionData.cheek;
		}
		/// <summary>
		/// Copies part by part, so the two instances stay independent afterwards; a null argument
		/// throws on the first read.
		/// </summary>
		public void Set (AvatarPartsPosition avatarPartsPosition)
		{
			Eye = avatarPartsPosition.Eye;
			Eyebrow = avatarPartsPosition.Eyebrow;
			Nose = avatarPartsPosition.Nose;
			Mouth = avatarPartsPosition.Mouth;
			Cheek  = avatarPartsPosition.Cheek;
		}
		public void Clear() {
			Eye = 0;
			Eyebrow = 0;
			Nose = 0;
			Mouth = 0;
			Cheek = 0;
		}
		/// <summary>
		/// Builds a new record on every call.
		/// </summary>
		public Data.PositionData ConvertPositionData() {
			return new Data.PositionData () {
				eye = (uint)Eye,
				eyebrow = (uint)Eyebrow,
				nose = (uint)Nose,
				mouth = (uint)Mouth,
				cheek = (uint)Cheek
			};
		}
	}
}
