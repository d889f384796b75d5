/*
 * Plain data carriers that move values between native callbacks and managed event subscribers. The
 * event-argument classes wrap one of these: an XML element, a status code with text, a profile, a
 * message, or a received byte buffer with its length and index. The Config* classes and
 * ProfileData hold a profile's header, group and entry settings. State sits in public fields or
 * simple get/set properties with no validation, so any value, including null, is stored as given.
 */
using System;
using System.Xml.Linq;

/// <summary>
/// EventArgs class joins an XML element to a callback event
/// </summary>
public class ElementEventArgs : EventArgs
{
    /// <summary>
    /// XElement passed with the event
    /// </summary>
    private XElement genICamRootNode;

    /// <summary>
    /// ElementEventArgs constructor
    /// </summary>
    /// <param name="node">XElement passed with the event</param>
    public ElementEventArgs(XElement node)
    {
        // The node is kept by reference, not copied, so later edits to the XML tree show through
        // GenICamRootNode.
        genICamRootNode = node;
    }

    /// <summary>
    /// XElement passed with the event
    /// </summary>
    public XElement GenICamRootNode
    {
        get
        {
            return genICamRootNode;
        }
    }
}

/// <summary>
/// Single status
/// </summary>
public class ValueChangedEventArgs : EventArgs
{
    /// <summary>
    /// status code
    /// </summary>
    private int statusCode;

    /// <summary>
    /// status text
    /// </summary>
    private String statusText;

    /// <summary>
    /// StatusCode starts at 0 and Text starts at null until a caller sets them. Handlers must allow
    /// a null Text, which is what the native status callbacks leave when they get no text buffer.
    /// </summary>
    public ValueChangedEventArgs()
    {
    }

    /// <summary>
    /// status code
    /// </summary>
    public int StatusCode
    {
        get
        {
            return statusCode;
        }
        set
        {
            statusCode = value;
        }
    }

    /// <summary>
    /// status text
    /// </summary>
    public string Text
    {
        get
        {
            return statusText;
        }
        set
        {
            statusText = value;
        }
    }
}

/// <summary>
/// Single configuration entry
/// </summary>
public class ConfigEntry
{
    private String devId;

    /// <summary>
    /// offset, length and stride are bare fields with no range checks, so negative or zero values
    /// are kept as written.
    /// </summary>
    public int offset;

    public int length;

    public int stride;

    public Boolean isEnabled;

    public String Id
    {
        get
        {
            return devId;
        }
        set
        {
            devId = value;
        }
    }

    public ConfigEntry()
    {

    }
}

/// <summary>
/// Details of a configuration group
/// </summary>
public class ConfigDetails
{
    private String name;

    public Boolean isActive;

    public String Name
    {
        get
        {
            return name;
        }
        set
        {
            name = value;
        }
    }

    public ConfigDetails()
    {
    }
}

/// <summary>
/// Configuration group
/// </summary>
public class ConfigGroup
{
    public Boolean isLocked;

    private String name;

    public ConfigDetails details;

    public ConfigGroup()
    {
        // The details object is created eagerly, so a new group's details field is never null
        // until someone assigns null to the public field.
        details = new ConfigDetails();
    }

    public String Name
    {
        get
        {
            return name;
        }
        set
        {
            name = value;
        }
    }
}

/// <summary>
/// Configuration header
/// </summary>
public class ConfigHeader
{
    public Boolean isReadOnly;

    public int priority;

    private String name;

    public String Name
    {
        get
        {
            return name;
        }
        set
        {
            name = value;
        }
    }

    public ConfigHeader()
    {
    }
}

/// <summary>
/// Profile with its header, group and entries
/// </summary>
public class ProfileData
{
    private ConfigHeader header;
    private ConfigGroup group;
    private String name;
    private ConfigEntry[] entries;
    private ConfigEntry selectedEntry;
    private XElement element;
    private bool isValid;
    private bool isModified;
    private int index;

    public ProfileData()
    {
        // The header and group are built here, so Header and Group start non-null. Name, Entries,
        // SelectedEntry and Element start null and Index starts at 0.
        header = new ConfigHeader();
        header.isReadOnly = false;
        group = new ConfigGroup();
        group.isLocked = false;
        isValid = false;
        isModified = false;
    }

    public ConfigHeader Header
    {
        get
        {
            return header;
        }
        set
        {
            header = value;
        }
    }

    public ConfigGroup Group
    {
        get
        {
            return group;
        }
        set
        {
            group = value;
        }
    }

    public String Name
    {
        get
        {
            return name;
        }
        set
        {
            name = value;
        }
    }

    /// <summary>
    /// The array is returned and stored by reference, so every holder of this profile shares and
    /// can change the same entries.
    /// </summary>
    public ConfigEntry[] Entries
    {
        get
        {
            return entries;
        }
        set
        {
            entries = value;
        }
    }

    /// <summary>
    /// Nothing checks that the selected entry is one of Entries; it can be any ConfigEntry or null.
    /// </summary>
    public ConfigEntry SelectedEntry
    {
        get
        {
            return selectedEntry;
        }
        set
        {
            selectedEntry = value;
        }
    }

    public XElement Element
    {
        get
        {
            return element;
        }
        set
        {
            element = value;
        }
    }

    public bool IsValid
    {
        get
        {
            return isValid;
        }
        set
        {
            isValid = value;
        }
    }

    public int Index
    {
        get
        {
            return index;
        }
        set
        {
            index = value;
        }
    }
}

/// <summary>
/// EventArgs class joins a profile to a callback event
/// </summary>
public class ProfileEventArgs : EventArgs
{
    private ProfileData profile;

    /// <summary>
    /// The constructor is internal, so only code in this assembly creates profile events. The
    /// profile is stored as passed.
    /// </summary>
    internal ProfileEventArgs(ProfileData data)
    {
        profile = data;
    }

    public ProfileData Profile
    {
        get
        {
            return profile;
        }
    }
}

/// <summary>
/// EventArgs class joins a message to a callback event
/// </summary>
public class MessageEventArgs : EventArgs
{
    private String message;

    public MessageEventArgs(String text)
    {
        message = text;
    }

    public String Message
    {
        get
        {
            return message;
        }
    }
}

/// <summary>
/// Settings describing received data
/// </summary>
public class EncodingSettings
{
    public int width;
    public int height;
    public bool isCompressed;
    public bool isEncrypted;
    public byte channels;
    public byte bitDepth;
    public uint offset;
    public uint size;
    public int level;
    public int mode;

    public EncodingSettings()
    {
    }
}

/// <summary>
/// EventArgs class joins received data to a callback event
/// </summary>
public class DataReceivedEventArgs : EventArgs
{
    private XElement element;
    private byte[] data;
    private EncodingSettings settings;
    private uint length;
    private uint index;

    /// <summary>
    /// This overload forwards a null element, so Element is null for events built through it.
    /// </summary>
    public DataReceivedEventArgs(byte[] data, uint length, uint index)
        : this(data, length, index, null)
    {
    }

    /// <summary>
    /// The array is kept by reference, and length is stored beside it without being checked against
    /// data.Length, so the two can differ.
    /// </summary>
    public DataReceivedEventArgs(byte[] data, uint length, uint index, XElement element)
    {
        this.element = element;
        this.data = data;
        this.length = length;
        this.index = index;
    }

    /// <summary>
    /// Neither constructor sets Settings, so it stays null until assigned after construction.
    /// </summary>
    public EncodingSettings Settings
    {
        get
        {
            return settings;
        }
        set
        {
            settings = value;
        }
    }

    public XElement Element
    {
        get
        {
            return element;
        }
    }

    public byte[] Data
    {
        get
        {
            return data;
        }
    }

    public uint Length
    {
        get
        {
            return length;
        }
    }

    public uint Index
    {
        get
        {
            return index;
        }
    }
}
