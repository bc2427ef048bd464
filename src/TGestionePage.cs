using System.Web.UI;

/// <summary>
/// Pagina di gestione, base di DocPortal.aspx.
/// </summary>
public class TGestionePage : Page
{
}
