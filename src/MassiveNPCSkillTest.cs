/*
 * Measures NPC trait spread. When go is set, Start generates numberOfIterations seller NPCs for
 * each PCLevel value. For each level it logs how often each Greed value came up and how many NPCs
 * were impatient or patient. It then logs the total time.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MassiveNPCSkillTest : MonoBehaviour
{
    public bool go = false;

    public int numberOfIterations = 1000;

    void Start()
    {
        if (!go)
        {
            return;
        }
        int time = System.Environment.TickCount;
        // Walks every PCLevel value in declaration order.
        foreach (PCLevel level in System.Enum.GetValues(typeof(PCLevel)))
        {
            GenerateNPCs(level);
        }
        Debug.Log("Total time in ms: " + (System.Environment.TickCount - time));
    }

    private void GenerateNPCs(PCLevel level)
    {
        int numberOfIterationDone = 0;
        // Maps a greed value to its count; only values that actually occur get a key.
        Dictionary<int, int> greedOccurrencies = new Dictionary<int, int>();
        int impatientCount = 0;
        int patientCount = 0;
        while (numberOfIterationDone < numberOfIterations)
        {
            NPC newNpc = NPCGeneratorService.generateNewNPC(level, NPCType.SELLER);
            int greed = newNpc.Greed;
            if (greedOccurrencies.ContainsKey(greed))
            {
                greedOccurrencies[greed] = greedOccurrencies[greed] + 1;
            }
            else
            {
                greedOccurrencies[greed] = 1;
            }
            if (newNpc.Impatient)
            {
                impatientCount++;
            }
            else
            {
                patientCount++;
            }
            numberOfIterationDone++;
        }
        LogResults(level, greedOccurrencies, impatientCount, patientCount);
    }

    private void LogResults(PCLevel progressionLevel, Dictionary<int, int> greedOccurrencies, int impatientCount, int patientCount)
    {
        // Orders the greed values ascending so the log lists them in numeric order.
        var sortedDict = from entry in greedOccurrencies orderby entry.Key ascending select entry;

        string output = "Generated " + numberOfIterations + " NPCs for level " + progressionLevel + "!\n\n";
        foreach (KeyValuePair<int, int> entry in sortedDict)
        {
            // Percent of the level's sample, e.g. 250 of 1000 gives "25%".
            output += "NPC Greed " + entry.Key + " occurred " + entry.Value + " times (" + TestUtils.GetPercentage(entry.Value, numberOfIterations) + ")\n";
        }
        output += "NPC Impatient true occurred " + impatientCount + " times (" + TestUtils.GetPercentage(impatientCount, numberOfIterations) + ")\n";
        output += "NPC Impatient false occurred " + patientCount + " times (" + TestUtils.GetPercentage(patientCount, numberOfIterations) + ")\n";
        Debug.Log(output);
    }
}
