// Stand-in for the maker's API result (Tallabex): what an API call answers, with its data.
namespace Tallabex;

public class OperationResult<T> : ApiResults.OperationResult
{
    public T? Data { get; set; }
}
