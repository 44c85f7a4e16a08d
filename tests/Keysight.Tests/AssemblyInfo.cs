using Xunit;

// The stand-ins are set through process-wide environment variables and the registry, so the
// tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
