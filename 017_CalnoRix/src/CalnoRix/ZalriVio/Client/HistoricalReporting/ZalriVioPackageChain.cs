/*
 * Builds an ordered chain of package descriptors that all carry this chain's id.
 * CreateFirstPackage must run once on an empty chain and gives order 0 with a snapshot. Each
 * CreateNewPackage then derives a descriptor from the current working package, links it through
 * PreviousId and raises Order by one. Every descriptor is made and committed through the manager's
 * factory, appended to the list and wrapped as the new working package. The chain id and creation
 * time are set once, in the constructor.
 */
using CalnoRix.ZalriVio.Client.Interfaces.Impl;
using CalnoRix.ZalriVio.Uploader.DataContracts;
using System;
using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Client.HistoricalReporting
{
	public class ZalriVioPackageChain
	{
		private Guid _chainId;

		private DateTime _createTimeUTC;

		private DateTime _endTimeUTC;

		private ZalriVioPackage _workingPackage;

		private IPacketManager _manager;

		/// <summary>
		/// Add only appends, so the last node always holds the working package's descriptor.
		/// </summary>
		private LinkedList<ZalriVioPackageDescriptor> _packages = new LinkedList<ZalriVioPackageDescriptor>();

		public Guid ChainId
		{
			get
			{
				return _chainId;
			}
			private set
			{
				_chainId = value;
			}
		}

		public DateTime CreateTimeUTC
		{
			get
			{
				return _createTimeUTC;
			}
			set
			{
				_createTimeUTC = value;
			}
		}

		public DateTime EndTimeUTC
		{
			get
			{
				return _endTimeUTC;
			}
			set
			{
				_endTimeUTC = value;
			}
		}

		/// <summary>
		/// Returns the list itself, so callers see every later addition.
		/// </summary>
		public ICollection<ZalriVioPackageDescriptor> Packages => _packages;

		public ZalriVioPackage WorkingPackage => _workingPackage;

		public ZalriVioPackageChain(IPacketManager manager)
		{
			_manager = manager;
			ChainId = Guid.NewGuid();
			CreateTimeUTC = ZalriVioSession.UtcNow;
		}

		public ZalriVioPackage CreateFirstPackage(ActivityTypes activityKind, SchemaVersion schemaVersion)
		{
			// Either a working package or any stored descriptor means the chain has already
			// started.
			if (_workingPackage != null || _packages.Count > 0)
			{
				throw new InvalidOperationException("Chain already contains a package.");
			}
			// A null previous descriptor marks the chain's start, and HasSnapshot and Order are
			// set before the properties are committed.
			ZalriVioPackageDescriptor descriptor = _manager.Factory.NewPackageDescriptor(activityKind, null, schemaVersion);
			descriptor.HasSnapshot = true;
			descriptor.ChainId = ChainId;
			descriptor.Order = 0;
			_manager.Factory.OnPackageDescriptorCommitProperties(descriptor);
			Add(descriptor);
			_workingPackage = CreatePackage(descriptor);
			return _workingPackage;
		}

		public ZalriVioPackage CreateNewPackage(SchemaVersion schemaVersion)
		{
			if (_packages.Count == 0)
			{
				throw new InvalidOperationException("First package should be created using CreateFirstPackage method.");
			}
			// A non-empty list guarantees that _workingPackage is set, because both create methods
			// assign it right after Add.
			ZalriVioPackage lastPackage = _workingPackage;
			ZalriVioPackageDescriptor newDescriptor = _manager.Factory.NewPackageDescriptor(lastPackage.Descriptor.ActivityKind, lastPackage.Descriptor, schemaVersion);
			newDescriptor.ChainId = ChainId;
			newDescriptor.PreviousId = lastPackage.Id;
			// For example, if the last package has Order 2, the new one gets Order 3 and takes the
			// last package's Id as its PreviousId.
			newDescriptor.Order = lastPackage.Descriptor.Order + 1;
			_manager.Factory.OnPackageDescriptorCommitProperties(newDescriptor);
			Add(newDescriptor);
			_workingPackage = CreatePackage(newDescriptor);
			return _workingPackage;
		}

		private ZalriVioPackage CreatePackage(ZalriVioPackageDescriptor descriptor)
		{
			return new ZalriVioPackage(descriptor, _manager.Factory, this);
		}

		private void Add(ZalriVioPackageDescriptor descriptor)
		{
			LinkedListNode<ZalriVioPackageDescriptor> node = _packages.AddLast(descriptor);
		}

		internal int GetPackageCount()
		{
			return _packages.Count;
		}
	}
}
