// Stands in for the constant classes of Amazon.WorkSpaces (AWSSDK.WorkSpaces) that the WorkSpaces
// collector and its models use; each holds the value the service sent.
using Amazon.Runtime;

namespace Amazon.WorkSpaces
{
    public class WorkspaceState : ConstantClass
    {
        public static readonly WorkspaceState AVAILABLE = new WorkspaceState("AVAILABLE");
        public static readonly WorkspaceState STOPPED = new WorkspaceState("STOPPED");
        public WorkspaceState(string value) : base(value) { }
        public static implicit operator WorkspaceState(string value) => FindValue<WorkspaceState>(value);
    }

    public class ModificationResourceEnum : ConstantClass
    {
        public ModificationResourceEnum(string value) : base(value) { }
        public static implicit operator ModificationResourceEnum(string value) => FindValue<ModificationResourceEnum>(value);
    }

    public class ModificationStateEnum : ConstantClass
    {
        public ModificationStateEnum(string value) : base(value) { }
        public static implicit operator ModificationStateEnum(string value) => FindValue<ModificationStateEnum>(value);
    }

    public class Compute : ConstantClass
    {
        public Compute(string value) : base(value) { }
        public static implicit operator Compute(string value) => FindValue<Compute>(value);
    }

    public class OperatingSystemName : ConstantClass
    {
        public OperatingSystemName(string value) : base(value) { }
        public static implicit operator OperatingSystemName(string value) => FindValue<OperatingSystemName>(value);
    }

    public class RunningMode : ConstantClass
    {
        public RunningMode(string value) : base(value) { }
        public static implicit operator RunningMode(string value) => FindValue<RunningMode>(value);
    }

    public class StandbyWorkspaceRelationshipType : ConstantClass
    {
        public StandbyWorkspaceRelationshipType(string value) : base(value) { }
        public static implicit operator StandbyWorkspaceRelationshipType(string value) => FindValue<StandbyWorkspaceRelationshipType>(value);
    }

    public class DataReplication : ConstantClass
    {
        public DataReplication(string value) : base(value) { }
        public static implicit operator DataReplication(string value) => FindValue<DataReplication>(value);
    }

    public class BundleType : ConstantClass
    {
        public BundleType(string value) : base(value) { }
        public static implicit operator BundleType(string value) => FindValue<BundleType>(value);
    }

    public class WorkspaceBundleState : ConstantClass
    {
        public WorkspaceBundleState(string value) : base(value) { }
        public static implicit operator WorkspaceBundleState(string value) => FindValue<WorkspaceBundleState>(value);
    }

    public class WorkspaceType : ConstantClass
    {
        public WorkspaceType(string value) : base(value) { }
        public static implicit operator WorkspaceType(string value) => FindValue<WorkspaceType>(value);
    }
}
