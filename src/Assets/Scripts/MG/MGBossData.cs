using System;
using System.Collections.Generic;

namespace Mp.Pvp
{
  /// <summary>A boss fight's health as the players of a shared boss fight send it: the total and each module's.</summary>
  [Serializable]
  public class MGBossData {

    public long totalHP;

    public List<MGModuleData> moduleDatas = new List<MGModuleData>();
  }

  /// <summary>One boss module's health, by the module's id.</summary>
  [Serializable]
  public class MGModuleData {

    public string id;

    public long hp;
  }
}
