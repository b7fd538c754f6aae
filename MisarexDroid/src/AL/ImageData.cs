/*
 * Shared static request codes plus a file and directory reference.
 */
using Java.IO;

namespace Misarex.Droid.AL
{
	public static class ImageData
	{
		public static File _file;
		public static File _dir;
		public static readonly int REQUEST_CAMERA = 251;
		public static readonly int SELECT_FILE = 252;

	}
}
