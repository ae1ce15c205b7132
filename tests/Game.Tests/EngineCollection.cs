using Xunit;

// The game's managers are process-wide singletons over one engine stand-in: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
