/*
 * Contract for a component that runs its expert systems when asked.
 */
using UnityEngine;

internal interface IArbiter
{
    void runExpertSystems();
}
