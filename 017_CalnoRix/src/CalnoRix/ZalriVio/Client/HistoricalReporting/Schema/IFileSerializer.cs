/*
 * Generic file serializer that writes a T to a path and reads one back. The file extension it uses
 * is exposed as a string.
 */
using System.Diagnostics.Eventing.Reader;
using log4net;
using Newtonsoft.Json;
using CalnoRix.ZalriVio.Client.HistoricalReporting.Configuration;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.Client.Interfaces.Impl;
using CalnoRix.ZalriVio.Client.Streaming;
using CalnoRix.ZalriVio.Client.Streaming.DataTypes;
using CalnoRix.ZalriVio.Client.WcfMonitor;
using CalnoRix.ZalriVio.Uploader;
using CalnoRix.ZalriVio.Client.WcfMonitor.Models;
using Calnorix.ZalriVio.Master.Client;
using CalnoRix.ZalriVio.MasterService.Contracts.Exceptions;
using CalnoRix.ZalriVio.Uploader.DataContracts;
using CalnoRix.Crypto;
using CalnoRix.Enterprise.Exceptions;

namespace CalnoRix.ZalriVio.Client.HistoricalReporting.Schema
{
    public interface IFileSerializer<T>
    {
        /// <summary>
        /// The name is spelled FileExtention, and implementations and callers must use that
        /// spelling.
        /// </summary>
        string FileExtention { get; }
        /// <summary>
        /// Takes a file path rather than a stream, so opening and closing the file happens inside
        /// the implementation.
        /// </summary>
        T Deserialize(string filePath);
        void Serialize(T data2Save, string filePath);
    }
}
