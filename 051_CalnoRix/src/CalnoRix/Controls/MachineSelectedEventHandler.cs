namespace CalnoRix.Controls
{
    /// <summary>
    /// Raised by the network browser when a machine is picked from a domain's list.
    /// </summary>
    public delegate void MachineSelectedEventHandler(object sender, MachineSelectedEventArgs e);
}
