using Xunit;

// The engine is one world with static singletons: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
