/*
 * Works out a PDF download URL for a package when the view initialises, and lets the user fetch it
 * through a reactive command that calls a browser-side download function. The URL depends on the
 * package type and on portal settings, and it stays unset when no branch applies.
 */
using Flurl;
using Microsoft.AspNetCore.Components;
using Reactive.Bindings;
using System.Reactive.Disposables;
using Tallabex.AspNetCore.WebAssembly.Settings;
using Tallabex.GuestPortal.Orders.Dtos;
using Tallabex.GuestPortal.Shared.Components;
using Tallabex.GuestPortal.Shared.Stores;
using Tallabex.Ordering.SuiteOrders;

namespace Tallabex.GuestPortal.Shared.Pages.Orders;

public partial class DownloadMenuView : BaseView
{
    AsyncReactiveCommand DownloadCommand;


    [CascadingParameter(Name = "Menu")]
    public PreorderStore Menu { get; set; }


    [Parameter, EditorRequired]
    public PackageDto Package { get; set; }
    [Parameter]
    public RenderFragment ChildContent { get; set; }
    string EnhancementsPdfUrl { get; set; }


    public DownloadMenuView()
    {
        // The command runs DownloadEnhancementsPdf on each execution and is disposed together with
        // the view.
        DownloadCommand = new AsyncReactiveCommand()
            .WithSubscribe(() => DownloadEnhancementsPdf())
            .DisposeWith(this);
    }


    protected override async Task OnInitializedAsync()
    {
        switch (Package.Type)
        {
            case SuitePackageTypeEnum.Drink:
            case SuitePackageTypeEnum.Staff:
            case SuitePackageTypeEnum.Extra:
                // A manually uploaded enhancements PDF named on the event takes precedence over
                // the generated report. The report URL is built from the event and stash ids, for
                // example api/reports/download-enhancements-report?EventId=5&StashId=9.
                if (!string.IsNullOrEmpty(Menu.Event.EnhancementsPDFFileName)
                    && await SettingProvider.GetAsync("LoadManuelPDFForEnhancements", false))
                {
                    EnhancementsPdfUrl = "api/reports/download-pdf"
                        .SetQueryParams(new { FileName = Menu.Event.EnhancementsPDFFileName })
                        .ToString();
                }
                else if (await SettingProvider.GetAsync("AutomaticGeneratePDFForEnhancements", false))
                {
                    EnhancementsPdfUrl = "api/reports/download-enhancements-report"
                        .SetQueryParams(new { EventId = Menu.Event.Id, StashId = Menu.Stash.Id })
                        .ToString();
                }

                break;

            // Beverage packages use their own uploaded file from the DrinkMenus path, and only
            // when the manual-PDF setting is on.
            case SuitePackageTypeEnum.Drinks:
                if (Package.Type == SuitePackageTypeEnum.Drinks
                    && !string.IsNullOrWhiteSpace(Package.PdfFilename)
                    && await SettingProvider.GetAsync("EnableLoadManualPdfForBeveragePackage", false))
                {
                    EnhancementsPdfUrl = "api/reports/download-pdf"
                        .SetQueryParams(new { FileName = Package.PdfFilename, Path = "DrinkMenus" })
                        .ToString();
                }
                break;
        }

        await base.OnInitializedAsync();
    }


    async Task DownloadEnhancementsPdf()
    {
        try
        {
            // The JS function returns whether the file was found. A false result becomes a
            // warning, while thrown errors go to the shared error handler.
            var result = await JSRunner.JsInvokeAsync<bool>("download", EnhancementsPdfUrl);
            if (!result)
            {
                await NotificationService.Warn("File not found");
            }
        }
        catch (Exception ex)
        {
            await HandleErrorAsync(ex);
        }
    }
}
