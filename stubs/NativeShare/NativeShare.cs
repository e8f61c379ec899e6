// Stand-in for NativeShare (Native Share plugin, global namespace): Share() records the share in NativeShare.Shared
// (cleared by EngineHost.Reset) instead of opening the system share sheet.
using System.Collections.Generic;
using UnityEngine;

public class NativeShare
{
    public static readonly List<NativeShare> Shared = new List<NativeShare>();

    static NativeShare() { EngineHost.Resetting += Shared.Clear; }

    readonly List<string> files = new List<string>();

    public IReadOnlyList<string> Files => files;
    public string Title { get; private set; }
    public string Text { get; private set; }

    public NativeShare AddFile(string filePath, string mime = null)
    {
        if (!string.IsNullOrEmpty(filePath)) files.Add(filePath);
        return this;
    }

    public NativeShare SetTitle(string title)
    {
        Title = title;
        return this;
    }

    public NativeShare SetText(string text)
    {
        Text = text;
        return this;
    }

    public void Share() => Shared.Add(this);
}
