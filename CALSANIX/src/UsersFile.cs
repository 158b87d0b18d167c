using System;
using System.Collections.Generic;

/// <summary>A file rendered for the user and kept in the session until downloaded.</summary>
[Serializable]
public class UsersFile
{
    private readonly byte[] content;
    public string FileName;

    public UsersFile(string name, byte[] content)
    {
        FileName = name;
        this.content = content;
    }

    public int FileSize
    {
        get { return content.Length; }
    }

    public byte[] GetContent()
    {
        return content;
    }
}

[Serializable]
public class UsersFileRepository
{
    public List<UsersFile> Files = new List<UsersFile>();

    /// <summary>Adds the file, in the place of an earlier one of the same name.</summary>
    public void AddFile(UsersFile file)
    {
        int earlier = Files.FindIndex(f => f.FileName == file.FileName);
        if (earlier < 0)
            Files.Add(file);
        else
            Files[earlier] = file;
    }

    /// <summary>The files as links to DownloadManager.aspx, which sends them.</summary>
    public string PrintFiles()
    {
        var html = new System.Text.StringBuilder("Pliki do pobrania:<ul>");
        foreach (var file in Files)
            html.AppendFormat("<li><a href='DownloadManager.aspx' target='_blank'>{0}</a> ({1} B)</li>",
                System.Web.HttpUtility.HtmlEncode(file.FileName), file.FileSize);
        return html.Append("</ul>").ToString();
    }
}
