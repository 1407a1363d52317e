using Xunit;

// The engine stand-in, like Unity, runs on one main thread: tests that use it must not run at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
