// The engine stand-in is one static world (scene, Time, Input, Host.Log): tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
