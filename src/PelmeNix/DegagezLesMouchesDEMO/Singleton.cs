using UnityEngine;

namespace PelmeNix.DegagezLesMouchesDEMO
{
	/// <summary>
	/// Base of the managers: Instance is the scene's one T, made on a new GameObject when there is none,
	/// and found again once the one it held is destroyed.
	/// </summary>
	public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
	{
		private static readonly object syncLock = new object();

		private static T instance;

		public static T Instance
		{
			get
			{
				lock (syncLock)
				{
					if (instance == null)
					{
						instance = FindObjectOfType<T>();
						if (instance == null)
						{
							instance = new GameObject(typeof(T).Name).AddComponent<T>();
						}
					}
					return instance;
				}
			}
		}
	}
}
