// Stand-in for the maker's API results (Tallabex.ApiResults): the base of every API answer.
namespace Tallabex.ApiResults;

public abstract class OperationResult
{
}
