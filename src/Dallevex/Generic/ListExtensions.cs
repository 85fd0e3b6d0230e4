/*
 * Picks a random list element; an empty list ends in a NullReferenceException from throw null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Dallevex.Generic
{
	public static class ListExtensions
	{
		public static T GetRandom<T>(this List<T> input) {
			try
			{
				return input[UnityEngine.Random.Range(0, input.Count)];
			}
			catch
			{
				throw null;
			}
		}
	}
}
