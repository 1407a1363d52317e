// Stand-in for the checksum namespace of older SharpZipLib releases (ICSharpCode.SharpZipLib.Checksums);
// the work is handed on to the referenced SharpZipLib package's ICSharpCode.SharpZipLib.Checksum.
namespace ICSharpCode.SharpZipLib.Checksums
{
	public class Crc32
	{
		readonly ICSharpCode.SharpZipLib.Checksum.Crc32 _crc = new ICSharpCode.SharpZipLib.Checksum.Crc32();

		public long Value
		{
			get { return _crc.Value; }
		}

		public void Reset()
		{
			_crc.Reset();
		}

		public void Update(byte[] buffer)
		{
			_crc.Update(buffer);
		}
	}
}
