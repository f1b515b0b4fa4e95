// Stand-in for the WA plug-in namespace that BelviriaSubmitPanel imports; nothing of it is used.
namespace WA
{
	public static class WANamespace
	{
	}
}
