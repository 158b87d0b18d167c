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

    public void AddFile(UsersFile file)
    {
        Files.Add(file);
    }

    public string PrintFiles()
    {
        throw new NotImplementedException("issue 7: save, sign, export, print");
    }
}
