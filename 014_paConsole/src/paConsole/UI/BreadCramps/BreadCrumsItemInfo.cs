namespace paConsole.UI.BreadCramps
{
    /// <summary>
    /// One entry of the bread crumb trail: the view command it stands for and the crumb control
    /// that shows it. The control is null while the crumb is dismissed for lack of width.
    /// </summary>
    public class BreadCrumsItemInfo
    {
        private readonly ViewCommand viewCommand;
        private ucBreadCrumb control;

        public BreadCrumsItemInfo(ucBreadCrumb control, ViewCommand viewCommand)
        {
            this.control = control;
            this.viewCommand = viewCommand;
        }

        public ViewCommand ViewCommand
        {
            get { return viewCommand; }
        }

        public ucBreadCrumb Control
        {
            get { return control; }
            set { control = value; }
        }
    }
}
