// Saves a small file through io.DataProvider for the connection string given as the argument
// (provider=local in a folder of its own when none is given), reads it back and prints it, then
// writes and reads back an object through io.Entity in that local folder.
using System;
using System.Text;
using com.galnotia.sw.core.system.io;

var Folder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "backend-example");
var ConnectionString = args.Length > 0 ? args[0] : "provider=local;path=" + Folder;
com.galnotia.sw.core.system.io.Directory.Create("backend-example", System.IO.Path.GetTempPath());

var Provider = new DataProvider(ConnectionString);
await Provider.SaveAsync("hello.txt", Encoding.UTF8.GetBytes("Hello from the file store"), "example");
Console.WriteLine("File store read back: " + Encoding.UTF8.GetString(await Provider.GetBytesAsync("hello.txt", "example")));

Entity.Write(new Note { Text = "Hello from an entity file" }, "note", Folder);
Console.WriteLine("Entity read back: " + Entity.Read<Note>("note", Folder)?.Text);

public class Note
{
    public string Text { get; set; }
}
