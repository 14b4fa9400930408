using System;
using System.Collections.Generic;

namespace Formatting
{
  /// <summary>
  /// Holds the current item and queued actions for a sectioned template; subclasses override
  /// Resolve and Render.
  /// </summary>
  abstract class TemplateProvider<T0, T1> : SectionedTemplate<T1> where T1 : ColorMap
  {
    #region _プロパティ
    protected T0 currentValue;
    protected List<Action<T0>> pendingActions;
    #endregion

    /// <summary>
    /// Returns null by default, so sections without an override produce no text.
    /// </summary>
    protected virtual ITextProvider Resolve(SectionedTemplate<T1>.Section section)
    {
      return null;
    }

    protected virtual void Render()
    { 
    
    }
  }
}
