namespace Closet
{
	/// <summary>
	/// The avatar's two pictures (left and right) for the closet's save, made and uploaded as
	/// registration makes them.
	/// </summary>
	public class AvatarThumbnail : Regist.RegistAvatarThumbnail
	{
	}
}
