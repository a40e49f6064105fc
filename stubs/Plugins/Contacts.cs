// Stand-in for the Contacts plug-in (the phone's address book); no phone here: the host fills the address book.
using System.Collections.Generic;
using UnityEngine;

public class Contact
{
    public string FirstName;
    public string LastName;
    public List<string> Emailes = new List<string>();
    public List<string> Phones = new List<string>();
    public byte[] Photo;
    public Texture2D PhotoTexture;
}

public static class Contacts
{
    // The contacts read by the last LoadContactList.
    public static List<Contact> ContactsList = new List<Contact>();

    // The host's part (tests and the start only): the entries the phone's address book holds.
    public static readonly List<Contact> AddressBook = new List<Contact>();

    static Contacts()
    {
        Host.ResetHooks += Reset;
    }

    // Reads the address book into ContactsList; a contact's photo, when it has one, is decoded into PhotoTexture.
    public static void LoadContactList()
    {
        List<Contact> list = new List<Contact>();
        foreach (Contact entry in AddressBook)
        {
            Contact c = new Contact();
            c.FirstName = entry.FirstName;
            c.LastName = entry.LastName;
            c.Emailes.AddRange(entry.Emailes);
            c.Phones.AddRange(entry.Phones);
            c.Photo = entry.Photo;
            if (c.Photo != null && c.Photo.Length > 0)
            {
                c.PhotoTexture = new Texture2D(4, 4);
                c.PhotoTexture.LoadImage(c.Photo);
            }
            list.Add(c);
        }
        ContactsList = list;
    }

    static void Reset()
    {
        AddressBook.Clear();
        ContactsList = new List<Contact>();
    }
}
