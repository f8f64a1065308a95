namespace Tallabex.Analytics;

/// <summary>
/// アクション：注文完了
/// </summary>
public record OrderCompleted
{
    /// <summary>
    /// 注文ID
    /// </summary>
    public string Id { get; set; } = default!;

    /// <summary>
    /// 通貨
    /// </summary>
    public string Currency { get; init; } = default!;

    /// <summary>
    /// 合計金額
    /// </summary>
    public decimal TotalValue { get; init; }

    /// <summary>
    /// 税額
    /// </summary>
    public decimal Tax { get; init; }

    /// <summary>
    /// 注文商品
    /// </summary>
    public OrderItemAdded[] Items { get; set; } = default!;
}
