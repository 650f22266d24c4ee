/*
 * Subclass of sxDBAccess that replaces the inner database object with a RemoteSQLClientComponent.
 * Code written against the base class runs unchanged while its calls go through the supplied
 * IRemoteDataBase.
 */
using CalnoRix.DataBase;

namespace LibDBManager.Remote
{
    public class sxRemoteDBAccess : sxDBAccess
    {
        #region Members

        private IRemoteDataBase _oRemoteDB;
        #endregion
        
        
        #region Ctor
        
        public sxRemoteDBAccess(string sConnectionString, eDBType eType, IRemoteDataBase oRemoteDB)
        {
            InitDB(sConnectionString, eType, oRemoteDB);
        }
        #endregion
        
        #region Protected Methods

        protected virtual void InitDB(string sConnectionString, eDBType eType, IRemoteDataBase oRemoteDB)
        {
            _oRemoteDB = oRemoteDB;
            // eType values other than SQLServer and OLEDB leave _eDBType unchanged.
            switch (eType)
            {
                case eDBType.SQLServer:
                    _eDBType = CalnoRix.DataBase.eDBType.SQLServer;
                    break;

                case eDBType.OLEDB:
                    _eDBType = CalnoRix.DataBase.eDBType.OLEDB;
                    break;
            }

            // Whatever eType is, _oDB is always the remote SQL client component, built on the same
            // service object.
            _oDB = new RemoteSQLClientComponent(sConnectionString, _oRemoteDB);
        }
        #endregion
	}
}
