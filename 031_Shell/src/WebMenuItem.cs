/*
 * Menu item that opens one of several web pages chosen by WebMenuItemType, using a table that maps
 * each type to a header localization key and a target address. The constructor looks up its type
 * and binds the header. It applies the shared foreground brush, adds an external-link icon from
 * the executing assembly's resources, and forwards clicks, together with the type, to
 * HelpItem_OnClick.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Valvobex.Cronos.Windows.Shell.Infrastructure.Localization;
using Valvobex.Cronos.Windows.Shell.Modules.DataAndSecurity;
using Valvobex.Cronos.Windows.Shell.Modules.Shared;

internal sealed partial class WebMenuItem
    : MenuItem
{
    /// <summary>
    /// A field initialiser, so the table is rebuilt and the configuration read for every new item
    /// before the constructor body runs; only the registration address comes from configuration.
    /// </summary>
    private readonly Dictionary<WebMenuItemType, WebMenuItemDetails> _helpItems =
        new ()
        {
            {
                WebMenuItemType.ProductRegistration, new ()
                {
                    HeaderText = "ProductRegistration",
                    Url        = SystemConfigurationHelper.GetConfigurationSettings().CameraRegistration.UserProductsUrl
                }
            },
            {
                WebMenuItemType.UserManual,  new ()
                {
                    HeaderText = "UserManual", Url = "https://manuals.example/app/product-manuals"
                }
            },
            {
                WebMenuItemType.LatestNews, new ()
                {
                    HeaderText = "LatestNews",
                    Url        = "https://updates.example/en-us/software-updates/"
                }
            }
        };

    #region Construction

    public WebMenuItem(WebMenuItemType helpType)
        : base()
    {
        // The indexer throws KeyNotFoundException for a type with no entry, so only the three
        // listed types can be constructed.
        new LocText(_helpItems[helpType].HeaderText).SetBinding(
            this,
            HeaderedItemsControl.HeaderProperty);

        HorizontalContentAlignment = HorizontalAlignment.Center;
        VerticalContentAlignment   = VerticalAlignment.Center;

        Foreground = FindResource(@"HeaderedMenuForeground") as Brush;

        // The pack URI uses the executing assembly's own name, so the icon is always loaded from
        // this assembly's resources.
        var uri = new Uri(
            @"pack://application:,,,/" + Assembly.GetExecutingAssembly().GetName().Name + @";component/Images/external-link.png",
            UriKind.RelativeOrAbsolute);
        
        Icon = new Image
        {
            Source = new BitmapImage(uri)
        };
        
        // The lambda captures helpType, so each item reports its own type; sender and event args
        // are discarded.
        Click += (_, _) => HelpItem_OnClick(helpType);
    }

    #endregion Construction
}
