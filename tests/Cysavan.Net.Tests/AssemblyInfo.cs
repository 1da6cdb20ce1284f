using Xunit;

// The tests open WinForms windows and modal dialogs: one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
