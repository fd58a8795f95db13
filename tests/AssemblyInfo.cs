// The game keeps static singletons (MAUWorld.Instance, MAUMessaging's listeners...): tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
