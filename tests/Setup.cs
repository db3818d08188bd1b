using Xunit;

// The engine stand-in is one world shared by all tests: they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
