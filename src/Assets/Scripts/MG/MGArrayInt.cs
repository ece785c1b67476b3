using System;

/// <summary>An int array the inspector can show inside another array (one per boss phase).</summary>
[Serializable]
public class MGArrayInt {

  public int[] array = new int[0];
}
