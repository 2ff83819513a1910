using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Microsoft.AspNetCore.Http;
using TorroRex.Entities.Base.Models;

namespace TorroRex.Entities.API.Models.CareerVacancyModels.Requests
{
    public class CreateCareerVacancyRequest
    {
        [Required]
        public string Title { get; set; }
        public string Description { get; set; }
        public string Country { get; set; }
        public bool Visible { get; set; }
    }

    public class UpdateCareerVacancyRequest : CreateCareerVacancyRequest, IEntity
    {
        public int Id { get; set; }
    }

    /// <summary>An application to a vacancy, sent as a form with its file (a CV).</summary>
    public class SubmitApplicationRequest
    {
        [Required]
        public int? CareerVacancyId { get; set; }
        [Required]
        public string Name { get; set; }
        public string Email { get; set; }
        public string PhoneNumber { get; set; }
        [Required]
        public IFormFile File { get; set; }
    }
}

namespace TorroRex.Entities.API.Models.CareerVacancyModels.DTO
{
    using TorroRex.Entities.API.Models.CareerVacancyModels.Requests;

    /// <summary>A vacancy with the applications made to it.</summary>
    public class CareerVacancyExtendDTO : UpdateCareerVacancyRequest
    {
        public DateTime? CreatedDate { get; set; }
        public List<CareerApplicationDTO> Applications { get; set; }
    }

    public class CareerApplicationDTO
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Email { get; set; }
        public string PhoneNumber { get; set; }
        public string FileName { get; set; }
        public DateTime AddedDate { get; set; }
    }
}
