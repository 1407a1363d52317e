/*
 * Orders OTA bundle names so the highest priority ends up on top of a stack. Each name takes the
 * priority of the first key it contains, checked in the order dragon_knight, troop, monster, and
 * Normal when none match. The list is sorted ascending and pushed in that order, so the highest
 * value is pushed last and pops first.
 */
using System;
using System.Collections.Generic;

class OTABundleUpdateHelper
{
	enum Priority
	{
		Normal = 0,
		Troop = 15,
		Monster = 20,
		DragonKnight = 25
	}

    static List<string> priorityKeys = new List<string>()
    {
        "dragon_knight",
        "troop",
        "monster"
    };

    static Dictionary<string,Priority> priorityMap = new Dictionary<string, Priority>()
    {
        {"dragon_knight", Priority.DragonKnight},
        {"troop", Priority.Troop},
        {"monster", Priority.Monster}
    };

    struct PriorityOtaBundle
    {
        public Priority priority;
        public string bundlename;
    }

    //降序
    public static void GetOrderedOtaversionStack(List<string> list, ref Stack<string> otaBundleStack)
    {
        List<PriorityOtaBundle> priorityOtaBundleList = new List<PriorityOtaBundle>();
        foreach (var b in list)
        {
            bool matched = false;
            foreach (var key in OTABundleUpdateHelper.priorityKeys)
            {
                // The priorityMap check keeps a key without a mapping from being applied.
                if (b.Contains(key) && priorityMap.ContainsKey(key))
                {
                    priorityOtaBundleList.Add(new PriorityOtaBundle()
                    {
                        priority = priorityMap[key],
                        bundlename = b
                    });
                    matched = true;
                    break;
                }
            }
            if (!matched)
            {
                priorityOtaBundleList.Add(new PriorityOtaBundle()
                {
                    priority = Priority.Normal,
                    bundlename = b
                });
            }
        }

        // List.Sort is unstable, so names of equal priority may come out in any order; a troop
        // name (15) pops after a dragon_knight name (25) and before a Normal one (0).
        priorityOtaBundleList.Sort((PriorityOtaBundle x, PriorityOtaBundle y) => { return x.priority.CompareTo(y.priority); });

        foreach (var b in priorityOtaBundleList)
            otaBundleStack.Push(b.bundlename);
    }
}
