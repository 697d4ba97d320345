// Stand-in for Unity's Bounds, Renderer and Resources. A Renderer draws nothing: its localBounds
// stands for its mesh's own bounds, and its bounds are those placed by its transform (rotation
// aside). Resources holds the assets that the host adds.
using System;
using System.Collections.Generic;

namespace UnityEngine {

	[Serializable]
	public struct Bounds {
		public Vector3 center;
		public Vector3 size;

		public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }

		public Vector3 min => center - size * 0.5f;
		public Vector3 max => center + size * 0.5f;

		public void Encapsulate(Bounds other) {
			Vector3 lo = new Vector3(Math.Min(min.x, other.min.x), Math.Min(min.y, other.min.y), Math.Min(min.z, other.min.z));
			Vector3 hi = new Vector3(Math.Max(max.x, other.max.x), Math.Max(max.y, other.max.y), Math.Max(max.z, other.max.z));
			center = (lo + hi) * 0.5f;
			size = hi - lo;
		}
	}

	public class Renderer : Component {
		public Bounds localBounds;

		public Bounds bounds => new Bounds(transform.TransformPoint(localBounds.center), Vector3.Scale(transform.lossyScale, localBounds.size));
	}

	public static class Resources {
		public static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

		public static T Load<T>(string path) where T : Object => assets.TryGetValue(path, out Object asset) ? asset as T : null;
	}
}
