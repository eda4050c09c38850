/*
 * Mutable X/Y pair starting at zero; as a class, it is shared by reference.
 */
namespace Racing.Common
{
	public class Vector2
	{
		public float X;
		public float Y;

		public Vector2()
		{
			X = 0;
			Y = 0;
		}
	}
}
