/*
 * Holds per-name instance counts, an overall counter and a list of name-count pairs.
 */
using System.Collections.Generic;

public class LeakCounter
{
    public Dictionary<string, int> objectInstances = new Dictionary<string, int>();

    public int allCounters;

    public List<KeyValuePair<string, int>> sortedObjectInstances;
}
