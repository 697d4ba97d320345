using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class SmallScriptTests : SceneTest {

	[Serializable]
	public class Saved {
		public List<int> list = new List<int> { 1, 2 };
		private string note = "kept";
		public string _note => note;
	}

	[Fact]
	public void referenceSpaceConvertsBothWays() {
		GameObject space = new GameObject("space");
		space.transform.position = new Vector3(1, 2, 0);
		space.transform.rotation = Quaternion.Euler(0, 0, 90);
		ReferenceSpace r = new ReferenceSpace { spaceTransform = space.transform };
		Assert.Equal(new Vector3(2, 3, 0), r.toThisSpace(new Vector3(3, 5, 0)));
		Assert.Equal(new Vector3(3, 5, 0), r.toWorldSpace(new Vector3(2, 3, 0)));
		Quaternion local = r.toThisSpace(Quaternion.Euler(0, 0, 120));
		Assert.Equal(new Vector3(0.866f, 0.5f, 0).ToString(), (local * Vector3.right).ToString());
		Assert.Equal(new Vector3(-0.5f, 0.866f, 0).ToString(), (r.toWorldSpace(local) * Vector3.right).ToString());
	}

	[Fact]
	public void trickCategoriesHaveTheirPrefixes() {
		Assert.Equal("trick_standing_frontflip", TrickType.getIDPrefix(TrickType.Category.StandingFrontflip));
		Assert.Equal("trick_standing_backflip", TrickType.getIDPrefix(TrickType.Category.StandingBackflip));
		Assert.Equal("trick_running_frontflip", TrickType.getIDPrefix(TrickType.Category.RunningFrontflip));
		Assert.Equal("trick_standing_frontflip", TrickType.getIDPrefix((TrickType.Category)9));
	}

	[Fact]
	public void clonesAreDeepBySerializationAndShallowByReflection() {
		Saved original = new Saved();
		Saved deep = ObjectCloner.cloneSerializableObject(original);
		Saved shallow = ObjectCloner.cloneWithReflection(original);
		original.list.Add(3);
		Assert.Equal(new[] { 1, 2 }, deep.list);
		Assert.Same(original.list, shallow.list);
		Assert.Equal("kept", deep._note);
	}

	private static GameObject deactivatorWith(string onEvent, out GameObject target) {
		GameObject t = new GameObject("target");
		target = t;
		return spawn<Deactivator>(d => {
			d.targets = new[] { t, null };
			set(d, onEvent, true);
		}).gameObject;
	}

	[Fact]
	public void deactivatorActsOnEachOfItsEvents() {
		deactivatorWith("deactivateOnAwake", out GameObject onAwake);
		Assert.False(onAwake.activeSelf);

		deactivatorWith("deactivateOnEnable", out GameObject onEnable);
		Assert.False(onEnable.activeSelf);

		deactivatorWith("deactivateOnStart", out GameObject onStart);
		Assert.True(onStart.activeSelf);
		Engine.runFrame();
		Assert.False(onStart.activeSelf);

		GameObject owner = deactivatorWith("deactivateOnDisable", out GameObject onDisable);
		Engine.runFrame();
		Assert.True(onDisable.activeSelf);
		owner.SetActive(false);
		Assert.False(onDisable.activeSelf);
	}

	[Fact]
	public void disabledAwakeWakesInactiveTargetsAndLeavesThemInactive() {
		GameObject marker = new GameObject("marker");
		Deactivator sleeper = new GameObject("sleeper", false).AddComponent<Deactivator>();
		sleeper.targets = new[] { marker };
		sleeper.deactivateOnAwake = true;
		Assert.True(marker.activeSelf);
		spawn<DisabledAwake>(a => a.sendTo = new[] { sleeper.gameObject });
		Assert.False(marker.activeSelf);
		Assert.False(sleeper.gameObject.activeSelf);
	}

	[Fact]
	public void qualityLevelAtOrBelowTheSettingDeactivates() {
		QualitySettings.SetQualityLevel((int)QualityLevel.Simple);
		Assert.False(spawn<DisableBasedOnQualityLevel>().gameObject.activeSelf);
		QualitySettings.SetQualityLevel((int)QualityLevel.Good);
		Assert.True(spawn<DisableBasedOnQualityLevel>().gameObject.activeSelf);
	}

	[Fact]
	public void debugPointerMovesAndCanFreezeTime() {
		GameObject pointer = new GameObject("pointer");
		spawn<DebugPointer>(p => p.pointer = pointer.transform);
		DebugPointer.i.move(new Vector3(4, 5, 0));
		Assert.Equal(new Vector3(4, 5, 0), pointer.transform.position);
		Engine.runFrame();
		Assert.True(Time.time > 0);

		DebugPointer.i.move(new Vector3(1, 1, 0), true);
		float frozenAt = Time.time;
		Engine.runFrames(5);
		Assert.Equal(frozenAt, Time.time);
	}

	[Fact]
	public void meshRendererExampleTurnsBackAndForth() {
		MeshRendererExample example = spawn<MeshRendererExample>();
		List<float> ys = new List<float>();
		for (int n = 0; n < 400; n++) {
			Engine.runFrame();
			ys.Add(example.transform.rotation.y);
		}
		int peak = ys.FindIndex(y => y > 0.8f);
		int low = ys.FindIndex(peak, y => y < 0.3f);
		Assert.True(peak > 0 && low > peak);
		Assert.True(ys.FindIndex(low, y => y > 0.8f) > low);
		Assert.All(ys.GetRange(peak, ys.Count - peak), y => Assert.InRange(y, 0.28f, 0.82f));
	}

	[Fact]
	public void messengerHelperSurvivesLoadsAndClearsMessenger() {
		MessengerHelper helper = spawn<MessengerHelper>();
		GameObject sceneObject = new GameObject("level");
		Messenger.eventTable["jump"] = (Action)(() => { });
		Engine.loadScene();
		Assert.True(helper != null);
		Assert.True(sceneObject == null);
		Assert.Empty(Messenger.eventTable);
	}
}
