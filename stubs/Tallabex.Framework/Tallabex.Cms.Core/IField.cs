// Stand-in for the maker's CMS core contracts (Tallabex.Cms.Core).
namespace Tallabex.Cms.Core;

/// <summary>A CMS field that may be left empty by the editor.</summary>
public interface IField
{
    bool HasValue { get; }
}
