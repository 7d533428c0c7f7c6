/// <summary>
/// The remembered state of one spawned jar, kept while its pooled `Jar` object is released.
/// </summary>
[System.Serializable]
public class JarData 
{
	public eJarSize size;
	public bool isEmpty = false;
	public float horizontalPosition = 0;
	public Jar jar;
	public bool hidden = false;
	public bool isCollected = false;
}
