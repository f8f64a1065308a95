namespace Tallabex.Analytics.GoogleAnalytics;

/// <summary>
/// 【GTagカスタムイベント引数クラス】
/// </summary>
public class GTagCustomEventArgs
{
    /// <summary>
    /// アクション
    /// </summary>
    public string? Action { get; set; }

    /// <summary>
    /// カテゴリー
    /// </summary>
    public string? Category { get; set; }

    /// <summary>
    /// ラベル
    /// </summary>
    public string? Label { get; set; }

    /// <summary>
    /// 値
    /// </summary>
    public int Value { get; set; }
}
