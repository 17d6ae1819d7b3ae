using Xunit;

// Mono's class loader can deadlock when several test classes load the program's types at once, which
// aborts the test host; the tests run one collection at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
