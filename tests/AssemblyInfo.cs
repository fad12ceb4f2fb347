// The game keeps its state in statics (PlayerPrefs, SecureStorage, the Instance singletons),
// as under Unity: tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
