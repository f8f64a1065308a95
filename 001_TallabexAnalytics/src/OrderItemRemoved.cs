namespace Tallabex.Analytics;

/// <summary>
/// アクション：注文商品削除
/// </summary>
public record OrderItemRemoved
{
}
