using VelleNix;
using static VelleNix.Device;
using System;
using System.Collections.Generic;

internal sealed class EmailMessage2
{
    /// <summary>Initializes a new instance of the EmailMessage2 class.</summary>
    public EmailMessage2()
    {
    }

    /// <summary>Holds each email address to send an email to.</summary>
    public IList<string> Recipients { get; } = new List<string>();

    /// <summary>Gets or sets the Email Subject.</summary>
    /// <value>The Email Subject.</value>
    public string Subject { get; set; }

    /// <summary>Email Message.</summary>
    /// <value>The body.</value>
    public string Body { get; set; }

    /// <summary>Gets or sets is the email an html email or not.</summary>
    /// <value>The Email isHtml.</value>
    public bool IsHtml { get; set; }
}

/// <summary>Represents a structure for a reading.</summary>
internal struct Reading
{
    /// <summary>Gets or sets the reading value.</summary>
    /// <value>The reading value.</value>
    public Double Value { get; set; }

    /// <summary>Gets or sets the reading annotation.</summary>
    /// <value>The reading annotation.</value>
    public String Annotation { get; set; }

    /// <summary>Gets or sets the reading status.</summary>
    /// <value>The reading status.</value>
    public ReadingStatus Status { get; set; }

    /// <summary>Returns a string that represents this instance.</summary>
    /// <returns>A string that represents this instance.</returns>
    public override string ToString()
    {
        return String.Format("{0} ({1}) - {2}", this.Value, this.Annotation, this.Status);
    }

    /// <summary>Performs an implicit conversion from Reading to ReadingData.</summary>
    /// <param name="r"> The reading object to convert.</param>
    /// <returns>The result of the conversion.</returns>
    public static implicit operator ReadingData(Reading r)
    {
        return new ReadingData(r.Value, r.Status, r.Annotation);
    }
}
