/*
 * Plain profile record with no logic, only auto-properties read and set by other code. The
 * nullable fields can hold null, while the counts and score start at zero and IsEmailConfirmed
 * starts false.
 */
using System;

public class UserDetails {

	public UserDetails ()
	{
	}

	#region Properties

	public Guid Id { get; set; }
    public string FirstName { get; set; }
    public string LastName { get; set; }
    public string Email { get; set; }
    public string FacebookId { get; set; }
    public bool? IsAdmin { get; set; }
    public DateTime? CreationDate { get; set; }
    public string Description { get; set; }
    public string GenderCode { get; set; }
	public string LanguageCode { get; set; }
    public DateTime? Birthdate { get; set; }
    public bool IsEmailConfirmed { get; set; }
    public string PropertyBag { get; set; }
    public string City { get; set; }
    public string Country { get; set; }
    public DateTime? LastLoggedIn { get; set; }
    public int GamesCreated { get; set; }
    public int AmmountOfGamesFinished { get; set; }
    public int TotalScore { get; set; }
    #endregion
}
