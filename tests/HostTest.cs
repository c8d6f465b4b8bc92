using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Every test starts from a reset engine stand-in (it is global state).</summary>
public abstract class HostTest
{
	protected HostTest()
	{
		Host.Reset();
	}
}
