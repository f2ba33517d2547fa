using StandIn;
using UnityEngine;
using Xunit;
using Code = LANRIVEL_TrafficLightBase.ColorCode;

public class TrafficTests
{
	public TrafficTests() { Host.Clear(); }

	[Fact]
	public void SignalPhasesFollowTheTimeline()
	{
		LANRIVEL_TrafficLightWall wall = Scenes.Wall(Vector3.zero);
		LANRIVEL_TrafficLightIntersectionController ctl = Scenes.Make<LANRIVEL_TrafficLightIntersectionController>("Signal");
		ctl.timeLines = new[] { Scenes.TimeLine(wall, 10, Code.BLUE, 3, Code.YELLOW, 12, Code.RED) };
		BoxCollider box = wall.GetComponent<BoxCollider>();

		Host.Run(5);
		Assert.Equal(Code.BLUE, wall.CurrentStatus);
		Assert.False(box.enabled);
		Host.Run(6);
		Assert.Equal(Code.YELLOW, wall.CurrentStatus);
		Assert.True(box.enabled && box.isTrigger);
		Host.Run(3);
		Assert.Equal(Code.RED, wall.CurrentStatus);
		Assert.True(box.enabled && !box.isTrigger);
		Host.Run(12);
		Assert.Equal(Code.BLUE, wall.CurrentStatus);
	}
}
