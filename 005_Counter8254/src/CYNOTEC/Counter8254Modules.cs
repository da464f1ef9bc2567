/*
 * Holds the counter modules of one board that belong to one group, in the order they were added,
 * and builds a display label for the group. Counters are read back by position, and the label is
 * built on the first ToString call and then reused.
 */
using System.Collections.Generic;
using Counter8254.Utility;

namespace Counter8254.CYNOTEC
{
  /// <summary>
  /// All counter modules in one 8254 module.
  /// </summary>
  public class Counter8254Modules
  {
    private readonly string _modelName;
    private readonly List<CounterModule> _counters = new List<CounterModule>(); // Each counter module.
    private string _countersName = string.Empty;

    public Counter8254Modules(uint boardIndex, string boardName)
    {
      BoardIndex = boardIndex;
      _modelName = AdqCommon.GetModelName(boardName);
    }

    public uint BoardIndex { get; }

    public CounterModule GetCounter(int index)
    {
      // An index at or past the number of added counters gives null instead of an exception.
      if (index < _counters.Count)
      {
        return _counters[index];
      }

      return null;
    }

    public void AddCounter(CounterModule counter)
    {
      _counters.Add(counter);
    }

    public override string ToString()
    {
      // Example: model name M, board 0 and modules 2, 3, 4 give "M, Board 0, Counter module 2, 3,
      // 4".
      if (string.IsNullOrEmpty(_countersName))
      {
        _countersName = $"{_modelName}, Board {BoardIndex}, Counter module";
        for (int i = 0; i < _counters.Count; i++)
        {
          if (i > 0)
          {
            _countersName += $", {_counters[i].ModuleIndex}";
          }
          else
          {
            _countersName += $" {_counters[i].ModuleIndex}";
          }
        }
      }
      return _countersName;
    }
  }
}
