/*
 * Declares callback delegates; FacebookCallback's JSON argument defaults to null when omitted.
 */
using UnityEngine;

namespace FacebookUtils
{
	public delegate void FacebookOnInitialized();

	public delegate void FacebookCallback(JSONObject jsonData = null);
	
}
