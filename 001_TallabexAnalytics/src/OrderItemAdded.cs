namespace Tallabex.Analytics;

/// <summary>
/// アクション：注文商品追加
/// </summary>
public record OrderItemAdded
{
    /// <summary>
    /// 商品コード
    /// </summary>
    public string ProductCode { get; set; } = default!;

    /// <summary>
    /// 名称
    /// </summary>
    public string Name { get; init; } = default!;

    /// <summary>
    /// 説明
    /// </summary>
    public string Description { get; set; } = default!;

    /// <summary>
    /// 割引
    /// </summary>
    public double Discount { get; init; }

    /// <summary>
    /// 値段
    /// </summary>
    public decimal Price { get; init; }

    /// <summary>
    /// 数量
    /// </summary>
    public double Quantity { get; init; }
}
