using System;
using System.Collections.Generic;

namespace Formatting
{
  /// <summary>
  /// Holds the current item and queued actions for a sectioned template; subclasses override
  /// Resolve, GetItems and RenderItem.
  /// </summary>
  abstract class TemplateProvider<TItem, T> : SectionedTemplate<T> where T : TemplateContext
  {
    #region _プロパティ
    protected TItem currentValue;
    protected List<Action<TItem>> pendingActions;
    private string text;
    #endregion

    protected TemplateProvider(string template, T context)
    {
      this.context = context;
      this.pendingActions = new List<Action<TItem>>();
      this.AddSections(template);
    }

    /// <summary>
    /// 繰り返す項目。既定では項目なし
    /// </summary>
    protected virtual TItem[] GetItems()
    {
      return new TItem[0];
    }

    /// <summary>
    /// 項目ごとに待ち処理を実行してからセクションを展開する
    /// </summary>
    public override string Render()
    {
      this.text = string.Empty;
      foreach (TItem item in this.GetItems())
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
