// The job tests each start the app in a host process and read the screen after timed waits: one class at a time,
// so that a small machine gives each app the time its waits allow.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
