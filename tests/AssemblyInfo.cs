using Xunit;

// Windows Forms under Mono wants one form at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
