using Xunit;

// The engine stand-in holds one loaded scene at a time, so the tests run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
