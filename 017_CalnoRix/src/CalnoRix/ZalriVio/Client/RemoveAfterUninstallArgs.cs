/*
 * Carries one flag, RemoveAfterUninstall, which the constructor sets to true unless a caller
 * changes it.
 */
namespace CalnoRix.ZalriVio.Client
{
    public class RemoveAfterUninstallArgs
    {
        private bool _removeAfterUninstall;
        public RemoveAfterUninstallArgs()
        {
            RemoveAfterUninstall = true;
        }

        public bool RemoveAfterUninstall
        {
            get { return _removeAfterUninstall; }
            set { _removeAfterUninstall = value; }
        }


    }
}
