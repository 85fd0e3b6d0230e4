// Stand-ins for outside code the scripts import but do not call: the DOTween/DemiLib namespaces.
namespace DG.DemiLib { /// <summary>Only imported by the scripts.</summary>
	public static class Imported { } }
namespace DG.Tweening.Core { /// <summary>Only imported by the scripts.</summary>
	public static class Imported { } }
