/*
 * Maps a type to its UrlInfo; Init takes a Version.
 */
using ZalriVio.Horizon.API.Models;
using System;

namespace ZalriVio.Horizon.API.Interfaces
{
    public interface IUrlProvider
    {
        UrlInfo GetUrlInfo(Type type);

        void Init(Version version);
    }
}
