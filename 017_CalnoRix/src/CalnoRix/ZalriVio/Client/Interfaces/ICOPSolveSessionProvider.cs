/*
 * Disposable contract that returns a PrivateQueryLicenseResponse for a given ZalriVioSession.
 */
using CalnoRix.ZalriVio.Client.Interfaces.Impl;
using CalnoRix.UMPrivateCloud.Lib.Data;
using CalnoRix.ZalriVio.Client.Interfaces.Data;
using CalnoRix.ZalriVio.MasterService.Dto;
using System;

namespace CalnoRix.ZalriVio.Client.Interfaces
{
    public interface ICOPSolveSessionProvider : IDisposable
    {
        PrivateQueryLicenseResponse GetLicense(ZalriVioSession session);
    }
}
