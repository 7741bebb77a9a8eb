// Tests set MAUI's process-wide dispatcher provider, so they run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
