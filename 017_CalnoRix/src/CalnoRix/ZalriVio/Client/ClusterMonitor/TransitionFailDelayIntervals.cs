namespace CalnoRix.ZalriVio.Client.ClusterMonitor{public class TransitionFailDelayIntervals{public int InvalidState{get;set;}=60;public int TimeingIssue{get;set;}=5;public int Unknown{get;set;}=30;}}
