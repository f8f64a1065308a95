/*
 * Defines a Theme subclass whose constructor fills the inherited scrollbar, palette, typography
 * and layout settings with fixed values, so every instance carries identical settings. SetStyle
 * then writes two extra CSS custom-property declarations into the caller's StringBuilder and
 * passes the same builder on to the base implementation. Several colours are repeated across
 * palette entries rather than derived from one another, so changing one shade means finding each
 * literal that repeats it.
 */
using System.Text;
using Microsoft.AspNetCore.Components;
using Tallabex.AspNetCore.WebAssembly.Theming;
using Tallabex.AspNetCore.WebAssembly.Theming.Components;


namespace Tallabex.GuestPortal.Shared.Themes;

/// <summary>
/// The attribute tags the class with the name "8", and that string is the only identifier given
/// here besides the class name.
/// </summary>
[ThemeName("8")]
public class ArsenalTheme : Theme
{
    /// <summary>
    /// There are no parameters, so nothing can vary between instances; any customisation has to
    /// happen after construction or in a subclass.
    /// </summary>
    public ArsenalTheme()
    {
        // The scrollbar uses a light grey thumb on a black track, 10px wide, given as CSS strings.
        ScrollbarThumbBackground = "#f1f2f3";
        ScrollbarTrackBackground = "#000";
        ScrollbarWidth = "10px";

        
        //Palette
        Palette.DrawerBackground            = "#1b1b1b";
        // Drawer text and icons are white on the near-black drawer background set just above.
        Palette.DrawerText                  = "#fff";                                     
        Palette.DrawerIcon                  = "#fff";
                
        // The logo is pure black, which differs slightly from the brand colour #1b1b1b below.
        Palette.Logo                        = "#000000";     
        Palette.LogoText                    = "#ffffff";     
                          
        // Brand matches Primary and DrawerBackground (#1b1b1b); these are separate literals, so
        // changing the dark base needs all three edited together.
        Palette.Brand                       = "#1b1b1b";     
        Palette.BrandText                   = "#ffffff";                                          

        Palette.Black                       = "#000000";             
        Palette.White                       = "#ffffff";         
                
        // Primary is the same near-black as Brand, with its shades at PrimaryDarken #000000 and
        // PrimaryLighten #494949 further down.
        Palette.Primary                     = "#1b1b1b";     
        Palette.PrimaryContrastText         = "#ffffff";     
                                     
        // Secondary #947a58 is also used verbatim for SurfaceDarken, and its shades
        // SecondaryDarken #776247 and SecondaryLighten #ad9a7e are written out by hand rather than
        // computed.
        Palette.Secondary                   = "#947a58";     
        Palette.SecondaryContrastText       = "#ffffff";     
                                       
        Palette.Tertiary                    = "#f6f6f6";     
        Palette.TertiaryContrastText        = "#000000";     
                                     
        Palette.Quaternary                  = "#f6f6f6";     
        Palette.QuaternaryContrastText      = "#828282";

        // Info is a red close to the Error red #e30613, each with its own darken and lighten pair
        // later in the constructor.
        Palette.Info                        = "#da322f";     
        Palette.InfoContrastText            = "#ffffff";     
                                     
        Palette.Success                     = "#068e2c";     
        Palette.SuccessContrastText         = "#ffffff";     
                                     
        // Warning pairs its orange with black contrast text, while Info, Success and Error all use
        // white.
        Palette.Warning                     = "#f97600";     
        Palette.WarningContrastText         = "#000000";     
                                     
        Palette.Error                       = "#e30613";     
        Palette.ErrorContrastText           = "#ffffff";     
                
        Palette.Dark                        = "#2e2e2c";     
        Palette.DarkContrastText            = "#ffffff";     
        
        Palette.TextPrimary                 = "#1d1d1b";     
        // Background and BackgroundGrey hold the same value, #f8f8f8.
        Palette.Background                  = "#f8f8f8";      
        Palette.BackgroundGrey              = "#f8f8f8";      
        Palette.Surface                     = "#ffffff";      
        Palette.SurfaceText                 = "#000000";      
        Palette.AppbarBackground            = "#000000";      
        Palette.AppbarText                  = "#ffffff";      

        Palette.DividerLight                = "#dadada";                 
        // Colour values are plain strings, so rgba() with alpha .5 and .2 is accepted here just as
        // hex is elsewhere.
        Palette.OverlayLight                = "rgba(255,255,255,.5)";      
        Palette.OverlayDark                 = "rgba(0,0,0,.2)";       
                
        // Each surface variant pairs a fill with the text colour meant to sit on it; Secondary and
        // Quaternary surfaces share #494949 but differ in text colour.
        Palette.SurfacePrimary              = "#eceff1";     
        Palette.SurfacePrimaryContrastText  = "#000000";     
                                     
        Palette.SurfaceSecondary            = "#494949";     
        Palette.SurfaceSecondaryContrastText= "#f8f8f8";     

        Palette.SurfaceTertiary             = "#e8e8e8";     
        Palette.SurfaceTertiaryContrastText = "#000000";     

        Palette.SurfaceQuaternary              = "#494949";     
        Palette.SurfaceQuaternaryContrastText  = "#ffffff";
        
        // SurfaceDarken reuses the Secondary colour rather than a grey.
        Palette.SurfaceDarken               = "#947a58";     
        Palette.SurfaceLighten              = "#f6f6f6";     
                                     
        Palette.SurfacePrimaryDarken        = "#bdbdbd";     
        Palette.SurfacePrimaryLighten       = "#f6f6f6";     
                                     
        Palette.SurfaceSecondaryDarken      = "#f6f6f6";     
        Palette.SurfaceSecondaryLighten     = "#4f4f4f";     
                                     
        Palette.SurfaceTertiaryDarken       = "#494949";     
        Palette.SurfaceTertiaryLighten      = "#ebebeb";     

        Palette.SurfaceQuaternaryDarken              = "#000000";     
        Palette.SurfaceQuaternaryLighten     = "#e1e1e1";       

        // The darken and lighten variants are hex literals, not computed from their base colours,
        // so editing a base colour leaves its shades unchanged.
        Palette.PrimaryDarken               =  "#000000";     
        Palette.PrimaryLighten              =  "#494949";     
                                      
        Palette.SecondaryDarken             = "#776247";     
        Palette.SecondaryLighten            = "#ad9a7e";     

        Palette.TertiaryDarken              = "#cccccc";     
        Palette.TertiaryLighten             = "#e1e1e1";     
                                     
        Palette.QuaternaryDarken            = "#e1e1e1";     
        Palette.QuaternaryLighten           = "#e8e8e8";     

        Palette.InfoDarken                  = "#c92e2b";     
        Palette.InfoLighten                 = "#dc413e";     
                                      
        Palette.SuccessDarken               = "#047123";     
        Palette.SuccessLighten              = "#38a456";     
                                      
        Palette.WarningDarken               = "#faad14";     
        Palette.WarningLighten              = "#f3f0dc";     
                                      
        Palette.ErrorDarken                 = "#b80000";     
        Palette.ErrorLighten                = "#fce6e7";     

        Palette.DarkDarken                  = "#1d1d1b";     
        Palette.DarkLighten                 = "#494949";     
                
        // The gray scale reuses values from above; for example GrayLighter #f6f6f6 equals Tertiary
        // and GrayDarken #bdbdbd equals SurfacePrimaryDarken.
        Palette.GrayDefault                 = "#9d9c9c";
        Palette.GrayLight                   = "#d8d8d8";
        Palette.GrayLighter                 = "#f6f6f6";
        Palette.GrayLighten                 = "#cccccc";
        Palette.GrayDark                    = "#e1e1e1";
        Palette.GrayDarken                  = "#bdbdbd";
        Palette.GrayDarker                  = "#e8e8e8";

        // Each text role gets the same six settings. Size and letter spacing are strings with CSS
        // units, while weight and line height are numbers. Line height is a multiplier of the font
        // size, so 0.875rem at 1.4 gives lines about 1.225rem tall.
        Typography.Default.FontFamily      = "ChapmanWeb-Regular";
        Typography.Default.FontWeight      = 100;
        Typography.Default.FontSize        = "0.875rem";
        Typography.Default.LineHeight      = 1.4;
        Typography.Default.LetterSpacing   = "0.019em";
        Typography.Default.TextTransform   = "none";

        // H1 is the only heading with weight 500 and, with H4, the only uppercase heading; H2
        // through H5 use weight 100 and H6 uses 200.
        Typography.H1.FontFamily           = "Northbank-Forward";
        Typography.H1.FontWeight           = 500;
        Typography.H1.FontSize             = "2.25rem";
        Typography.H1.LineHeight           = 1.1;
        Typography.H1.LetterSpacing        = "0.025em";
        Typography.H1.TextTransform        = "uppercase";
        
        Typography.H2.FontFamily           = "Northbank-Forward";
        Typography.H2.FontWeight           = 100;
        Typography.H2.FontSize             = "1.75rem";
        Typography.H2.LineHeight           = 1;
        Typography.H2.LetterSpacing        = "0.025em";
        Typography.H2.TextTransform        = "none";

        Typography.H3.FontFamily           = "Northbank-Forward";
        Typography.H3.FontWeight           = 100;
        Typography.H3.FontSize             = "1.5rem";
        Typography.H3.LineHeight           = 1.4;
        Typography.H3.LetterSpacing        = "0.025em";
        Typography.H3.TextTransform        = "none";
        
        Typography.H4.FontFamily           = "Northbank-Forward";
        Typography.H4.FontWeight           = 100;
        Typography.H4.FontSize             = "1rem";
        Typography.H4.LineHeight           = 1;
        Typography.H4.LetterSpacing        = "0.025em";
        Typography.H4.TextTransform        = "uppercase";

        Typography.H5.FontFamily           = "Northbank-Forward";
        Typography.H5.FontWeight           = 100;
        Typography.H5.FontSize             = "0.875rem";
        Typography.H5.LineHeight           = 1;
        Typography.H5.LetterSpacing        = "0.062em";
        Typography.H5.TextTransform        = "none";
        
        Typography.H6.FontFamily           = "Northbank-Forward";
        Typography.H6.FontWeight           = 200;
        Typography.H6.FontSize             = "0.75rem";
        Typography.H6.LineHeight           = 1.5;
        Typography.H6.LetterSpacing        = "0.025em";
        Typography.H6.TextTransform        = "none";

        // Subtitle1 sets its bold look through the ChapmanWeb-Bold family name while its weight
        // stays at 100.
        Typography.Subtitle1.FontFamily    = "ChapmanWeb-Bold";
        Typography.Subtitle1.FontWeight    = 100;
        Typography.Subtitle1.FontSize      = "1rem";
        Typography.Subtitle1.LineHeight    = 1.5;
        Typography.Subtitle1.LetterSpacing = "0.05em";
        Typography.Subtitle1.TextTransform = "none";
        
        Typography.Subtitle2.FontFamily    = "ChapmanWeb-Regular";
        Typography.Subtitle2.FontWeight    = 100;
        // ".875rem" is the same size as "0.875rem" used elsewhere; CSS accepts both forms.
        Typography.Subtitle2.FontSize      = ".875rem";
        Typography.Subtitle2.LineHeight    = 1.5;
        Typography.Subtitle2.LetterSpacing = "0.00714em";
        Typography.Subtitle2.TextTransform = "none";

        Typography.Body1.FontFamily        = "ChapmanWeb-Regular";
        // Body1 is the only body or caption role with weight 500; Body2 and Caption use 100.
        Typography.Body1.FontWeight        = 500;
        Typography.Body1.FontSize          = "1rem";
        Typography.Body1.LineHeight        = 1.25;
        Typography.Body1.LetterSpacing     = "0.019em";
        Typography.Body1.TextTransform     = "none";

        Typography.Body2.FontFamily        = "ChapmanWeb-Regular";
        Typography.Body2.FontWeight        = 100;
        Typography.Body2.FontSize          = "0.75rem";
        Typography.Body2.LineHeight        = 1.5;
        Typography.Body2.LetterSpacing     = "0.006em";
        Typography.Body2.TextTransform     = "none";

        // Button and Overline use Northbank-N5, while the headings and ActionLink use
        // Northbank-Forward.
        Typography.Button.FontFamily       = "Northbank-N5";
        Typography.Button.FontWeight       = 100;
        Typography.Button.FontSize         = "0.875rem";
        Typography.Button.LineHeight       = 1;
        Typography.Button.LetterSpacing    = "0.062em";
        Typography.Button.TextTransform    = "uppercase";

        Typography.Caption.FontFamily      = "ChapmanWeb-Regular";
        Typography.Caption.FontWeight      = 100;
        Typography.Caption.FontSize        = "0.75rem";
        Typography.Caption.LineHeight      = 1.125;
        Typography.Caption.LetterSpacing   = "0.025em";
        Typography.Caption.TextTransform   = "none";

        Typography.Overline.FontFamily     = "Northbank-N5";
        Typography.Overline.FontWeight     = 100;
        Typography.Overline.FontSize       = "0.75rem";
        // A line height below 1 makes the line box shorter than the text: 0.75rem × 0.719 is about
        // 0.539rem.
        Typography.Overline.LineHeight     = 0.719;
        Typography.Overline.LetterSpacing  = "0.125em";
        Typography.Overline.TextTransform  = "uppercase";

        Typography.ActionLink.FontFamily     = "Northbank-Forward";
        Typography.ActionLink.FontWeight     = 100;
        Typography.ActionLink.FontSize       = "0.875rem";
        // ActionLink also sits below 1: 0.875rem × 0.875 is about 0.766rem per line.
        Typography.ActionLink.LineHeight     = 0.875;
        Typography.ActionLink.LetterSpacing  = "0.072em";
        Typography.ActionLink.TextTransform  = "uppercase";

        // ButtonBorderRadius .5rem is four times DefaultBorderRadius 0.125rem; the drawers are
        // 240px wide when open and 56px in mini mode, and top and bottom drawers are 320px high.
        LayoutProperties.DefaultBorderRadius = "0.125rem";
        LayoutProperties.ButtonBorderRadius = ".5rem"; 
        LayoutProperties.DrawerMiniWidthLeft = "56px"; 
        LayoutProperties.DrawerMiniWidthRight = "56px"; 
        LayoutProperties.DrawerWidthLeft = "240px"; 
        LayoutProperties.DrawerWidthRight = "240px"; 
        LayoutProperties.DrawerHeightTop = "320px"; 
        LayoutProperties.DrawerHeightBottom = "320px"; 
        LayoutProperties.AppbarHeight = "64px"; 
    }

    /// <summary>
    /// The two declarations are appended before the base call, so they appear first in the builder.
    /// If the base later writes a declaration with the same name, CSS uses the later one. A null
    /// builder throws on the first AppendLine.
    /// </summary>
    public override void SetStyle(StringBuilder builder)
    {
        // #947a50 is a literal, not read from Palette.Secondary (#947a58), so editing Secondary
        // does not change this link colour.
        builder.AppendLine("--palette-link-active: #947a50;");
        // Northbank-N7 is set only here as a custom property and is not assigned to any Typography
        // entry above.
        builder.AppendLine("--heading-family: Northbank-N7;");  
        base.SetStyle(builder);
    }
}
