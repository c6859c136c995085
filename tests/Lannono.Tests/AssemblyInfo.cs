using Xunit;

// EvtDispatcher, the tables, the Unity stand-in and CSHotFixMain are static: test classes run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
