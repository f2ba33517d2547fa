/*
 * Base editor for a list of named buttons: Add clones Element under ContentsHolder, while Delete
 * and Change act on the button selected in the UA_ToggleButtonGroup on ContentsHolder. Subclasses
 * override the virtual handlers and persist entries through SaveData and LoadData, which use a
 * UTF-8 text file with one line per entry. LastAddedButton holds the button most recently added or
 * renamed, for subclasses to read after calling the base.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.IO;

public class UI_Custom : MonoBehaviour
{
	public InputField InputText;
	public string DefaultName = "新規";
    public string filename = "customdata.txt";

    public Button AddButton;
    public Button DelButton;
    public Button ChangeButton;
    public RectTransform ContentsHolder;
    public RectTransform Element;

    protected Button LastAddedButton;

	// Use this for initialization
	public virtual void Start ()
    {
        AddButton.onClick.AddListener(Add);
        DelButton.onClick.AddListener(Delete);
        ChangeButton.onClick.AddListener(Change);

    }

    public virtual void Add()
    {
        RectTransform rt = Instantiate(Element) as RectTransform;
        
        rt.parent = ContentsHolder;
        
        rt.gameObject.SetActive(true);

        Text text = rt.GetComponentInChildren<Text>();
        
        if( text != null )
        {
			// An empty name falls back to DefaultName and is written back to the input field, so
			// code reading InputText afterwards sees the same name.
			if( InputText.text.Length > 0 )
			{
				text.text = InputText.text;
			}
			else
			{
				text.text = DefaultName;
				InputText.text = DefaultName;
			}
        }

        LastAddedButton = rt.GetComponent<Button>();
    }

    public virtual void Delete()
    {
        UA_ToggleButtonGroup tbg = ContentsHolder.GetComponent<UA_ToggleButtonGroup>();

        if( tbg.LastSelectedButton )
        {
            Destroy(tbg.LastSelectedButton.gameObject);
            tbg.LastSelectedButton = null;
        }
    }

	public virtual void Change()
	{
		UA_ToggleButtonGroup tbg = ContentsHolder.GetComponent<UA_ToggleButtonGroup>();		

		if( tbg.LastSelectedButton != null )
		{

			Text text = tbg.LastSelectedButton.GetComponentInChildren<Text>();
			
			if( text != null )
			{
				if( InputText.text.Length > 0 )
				{
					text.text = InputText.text;
				}
				else
				{
					text.text = DefaultName;
					InputText.text = DefaultName;
				}
			}
			// Points LastAddedButton at the renamed button, so subclasses can reach it after
			// calling base.Change.
			LastAddedButton = tbg.LastSelectedButton.GetComponent<Button>();

		}
	}

    public void SaveData(List<string> strList)
    {
        // Overwrites the whole file. A relative filename resolves against the process working
        // directory.
        using( StreamWriter sw = new StreamWriter(filename,false,System.Text.Encoding.UTF8))
        {
            for( int i = 0; i < strList.Count; i++ )
            {
                sw.WriteLine(strList[i]);
            }
        }
    }

    public List<string> LoadData()
    {
        List<string> strList = new List<string>();

        if( !File.Exists(filename) )
        {
            return strList;
        }

        using ( StreamReader sr = new StreamReader(filename,System.Text.Encoding.UTF8 ))
        {
            // Peek returns -1 at end of stream, so every remaining line is read, including empty
            // ones.
            while( sr.Peek() != -1 )
            {
                strList.Add( sr.ReadLine() );
            }

        }
        return strList;
    }
}
