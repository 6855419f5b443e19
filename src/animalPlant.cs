/*
 * Serializable data holding a list of integers named inFramePlant.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class animalPlant
{
    public List<int> inFramePlant;
}
