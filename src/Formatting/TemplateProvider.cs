using System;
using System.Collections.Generic;

namespace Formatting
{
  /// <summary>
  /// Holds the current item and queued actions for a sectioned template; subclasses override
  /// Resolve, GetItems and RenderItem.
  /// </summary>
  abstract class TemplateProvider<T0, T1> : SectionedTemplate<T1> where T1 : TemplateContext
  {
    #region _プロパティ
    protected T0 currentValue;
    protected List<Action<T0>> pendingActions;
    private string text;
    #endregion

    protected TemplateProvider(string template, T1 context)
    {
      this.context = context;
      this.pendingActions = new List<Action<T0>>();
      this.AddSections(template);
    }

    /// <summary>
    /// 繰り返す項目。既定では項目なし
    /// </summary>
    protected virtual T0[] GetItems()
    {
      return new T0[0];
    }

    /// <summary>
    /// 項目ごとに待ち処理を実行してからセクションを展開する
    /// </summary>
    public override string Render()
    {
      this.text = string.Empty;
      foreach (T0 item in this.GetItems())
      {
        this.currentValue = item;
        this.pendingActions.ForEach(action => action(item));
        this.RenderItem();
      }
      return this.text;
    }

    protected virtual void RenderItem()
    { 
      this.text += base.Render();
    }
  }
}
