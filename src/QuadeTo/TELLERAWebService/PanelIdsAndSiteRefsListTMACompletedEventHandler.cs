namespace QuadeTo.TELLERAWebService
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9037.0")]
    public delegate void PanelIdsAndSiteRefsListTMACompletedEventHandler(object sender, PanelIdsAndSiteRefsListTMACompletedEventArgs e);
}
