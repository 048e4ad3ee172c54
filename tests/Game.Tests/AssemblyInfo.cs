using Xunit;

// The engine stand-in, the singletons and the receipt file are process-wide, as they are in the game.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
