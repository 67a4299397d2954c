/*
 * Base for the stored entities: a Guid key and two timestamps with no defaults;
 * WidgetRepository.SaveAll sets both timestamps on add and UpdatedAt on change.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace WindowsWidgets.Standard.Repository.Main.Models.DAL.WindowsWidgets.Entities.Core
{
    public class EntityBase
    {
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public Guid Id { get; set; }

        [Required]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public DateTime CreatedAt { get; set; }

        [Required]
        public DateTime UpdatedAt { get; set; }
    }
}
