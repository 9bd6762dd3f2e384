// Stand-in for the HighlightingSystem namespace (an outline-highlighting add-on). The game only imports the
// namespace and uses none of its types; a namespace exists in C# only while it holds a type, so this one
// internal placeholder keeps `using HighlightingSystem;` valid.
namespace HighlightingSystem
{
	internal static class NamespacePlaceholder
	{
	}
}
