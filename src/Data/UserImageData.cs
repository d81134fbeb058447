namespace Data
{
	/// <summary>
	/// A user and the file name of their avatar picture.
	/// </summary>
	public class UserImageData
	{
		public uint user_id;
		public string right_image_filename;
	}
}
