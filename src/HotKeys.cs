using System;
using System.Collections.Generic;
using System.Windows.Forms;

/// <summary>
/// The keys that every BaseForm window answers, each with the handler that UiHelper.Main gives it.
/// </summary>
internal static class HotKeys
{
    internal static readonly Dictionary<Keys, EventHandler> SpecialKeys = new Dictionary<Keys, EventHandler>();
}
