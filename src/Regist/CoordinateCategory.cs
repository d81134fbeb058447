namespace Regist
{
	/// <summary>
	/// The avatar-making tabs; CoordinateCategoryButton.categoryNum is cast to it, and Set must be 0.
	/// </summary>
	public enum CoordinateCategory
	{
		None = -1,
		Set = 0,
		Skin,
		Eye,
		Eyebrow,
		Nose,
		Mouth,
		Ear,
		Cheek,
		Paint,
		Mole,
		Mustache,
	}
}
