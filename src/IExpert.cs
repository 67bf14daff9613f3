/*
 * Contract for an expert that does its work in one run step that takes no parameters.
 */
using UnityEngine;

internal interface IExpert
{
	void run();
}
