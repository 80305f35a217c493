/*
 * Static helpers for line-based text files on disk: append one line, read all lines, delete a
 * file, and rewrite a file sorted by the number held in the last element of each line's JSON.
 * Paths join the folder and the name with a double slash. Text assets under Resources can also be
 * read as a list of lines.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.IO;
using LitJson;

public class FileMgr : MonoBehaviour {

	//写文件
	public static void WriteFile(string path, string name, string info){
		StreamWriter sr;
		// Creates the file when it is missing and otherwise appends to it, so each call adds one
		// line at the end.
		FileInfo t = new FileInfo(path + "//" + name);
		if(!t.Exists){
			sr = t.CreateText();
		}else{
			sr = t.AppendText();
		}
		sr.WriteLine(info);
		sr.Close();
		sr.Dispose();
	}
	
	//按每行数据的最后一项排序
	public static void SortWinData(string path, string name){
		List<string> list = ReadFile(path, name);
		if (list != null) {
			// The lines are sorted first, so a line that does not sort leaves the file as it was; the
			// file is then deleted and rewritten from the lines held in memory.
			list.Sort (SortFunc);

			DeleteFile (path, name);

			FileInfo t = new FileInfo (path + "//" + name);
			StreamWriter sr = t.CreateText ();
			for (int i = 0; i < list.Count; i++) {
				sr.WriteLine (list [i]);
			}
			sr.Close ();
			sr.Dispose ();
		}
	}

	private static int SortFunc(string a, string b){
		var ja = JsonMapper.ToObject(a);
		var jb = JsonMapper.ToObject(b);
		// Each line must parse as JSON whose last element converts to an int. For example, the
		// lines [1,5] and [2,3] sort with [2,3] first, since 3 < 5.
		var ta = (int)ja[ja.Count - 1];
		var tb = (int)jb[jb.Count - 1];
		if(ta > tb){
			return 1;
		}else if(ta < tb){
			return -1;
		}else{
			return 0;
		}
	}

	//读文件，每行一条数据
	public static List<string> ReadFile(string path, string name){
        StreamReader sr = null;
        try {
			sr = File.OpenText(path + "//" + name);
		}catch(Exception e){
			Utils.Log("Exception: " + e);
			return null;
		}
        string line;
		List<string> list = new List<string>();
		while((line = sr.ReadLine()) != null){
			list.Add(line);
		}
		sr.Close();
		sr.Dispose();

		return list;
	}

	// /Resources/文件夹读文件
	public static List<string> ReadResourcesFile (string path) {

		TextAsset myTxtAsset = Resources.Load(path) as TextAsset;
		// List.Remove drops only the first empty entry, such as the one left after a final
		// newline.
		List<string> list = new List<string>(myTxtAsset.text.Split('\n'));
		list.Remove(string.Empty);
		return list;
	}

	public static void DeleteFile(string path, string name){
		File.Delete(path + "//" + name);
	}
}
