// Stand-in for the studio SDK's PrinoLix.ZallaDex.SJson namespace: src only names it in using lines.
namespace PrinoLix.ZallaDex.SJson {
	internal static class SJson {
	}
}
