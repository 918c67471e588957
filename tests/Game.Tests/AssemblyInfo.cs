using Xunit;

// The engine stand-in keeps one scene and one player loop: test classes run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
