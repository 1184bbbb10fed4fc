// The engine stand-in keeps one player loop and one scene per process: tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
