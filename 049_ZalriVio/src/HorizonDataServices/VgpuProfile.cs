/*
 * Pairs two settable strings, VgpuType and Path, each in a private backing field.
 */
namespace HorizonDataServices
{
    internal class VgpuProfile
    {
		private string _vgpuType;
		public string VgpuType { get => _vgpuType; set => _vgpuType = value; }
		private string _path;
		public string Path { get => _path; set => _path = value; }
	}
}
