/*
 * Creates the three SQLite tables of WidgetContext: Log, ExtensionInstance and KeyValueSetting.
 * Each is keyed only by a Guid Id stored as TEXT and carries CreatedAt and UpdatedAt columns. Up
 * creates the tables and Down drops them again. No table references another.
 */
using System;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using WindowsWidgets.Standard.Repository.Main.Models.DAL.WindowsWidgets.Contexts;

namespace WindowsWidgets.Standard.Repository.Main.Migrations
{
    /// <summary>
    /// These attributes tie the migration to WidgetContext and give it the id that EF Core records
    /// in its history table once it is applied.
    /// </summary>
    [DbContext(typeof(WidgetContext))]
    [Migration("20261211000000_InitialCreate")]
    public class InitialCreate : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Guid and DateTime are stored as TEXT and bool as INTEGER 0 or 1, the SQLite mappings
            // EF Core uses. Only Id is required among the text columns.
            migrationBuilder.CreateTable(
                name: "Log",
                columns: table => new
                {
                    Id = table.Column<Guid>(type: "TEXT", nullable: false),
                    CreatedAt = table.Column<DateTime>(type: "TEXT", nullable: false),
                    UpdatedAt = table.Column<DateTime>(type: "TEXT", nullable: false),
                    IsExternal = table.Column<bool>(type: "INTEGER", nullable: false),
                    PackageFamilyName = table.Column<string>(type: "TEXT", nullable: true),
                    Title = table.Column<string>(type: "TEXT", nullable: true),
                    Area = table.Column<string>(type: "TEXT", nullable: true),
                    Message = table.Column<string>(type: "TEXT", nullable: true)
                },
                constraints: table => table.PrimaryKey("PK_Log", x => x.Id));

            // Holds one row per placed widget. WidgetData and SkinData are free-form nullable
            // text; the example writes a JSON string into SkinData.
            migrationBuilder.CreateTable(
                name: "ExtensionInstance",
                columns: table => new
                {
                    Id = table.Column<Guid>(type: "TEXT", nullable: false),
                    CreatedAt = table.Column<DateTime>(type: "TEXT", nullable: false),
                    UpdatedAt = table.Column<DateTime>(type: "TEXT", nullable: false),
                    IsEnabled = table.Column<bool>(type: "INTEGER", nullable: false),
                    WidgetCatalogId = table.Column<string>(type: "TEXT", nullable: true),
                    SkinCatalogId = table.Column<string>(type: "TEXT", nullable: true),
                    WidgetData = table.Column<string>(type: "TEXT", nullable: true),
                    SkinData = table.Column<string>(type: "TEXT", nullable: true)
                },
                constraints: table => table.PrimaryKey("PK_ExtensionInstance", x => x.Id));

            // The key is Id alone, so a setting is found by querying SettingCode, the value tests
            // derive from an alias with ToSettingCode.
            migrationBuilder.CreateTable(
                name: "KeyValueSetting",
                columns: table => new
                {
                    Id = table.Column<Guid>(type: "TEXT", nullable: false),
                    CreatedAt = table.Column<DateTime>(type: "TEXT", nullable: false),
                    UpdatedAt = table.Column<DateTime>(type: "TEXT", nullable: false),
                    SettingCode = table.Column<string>(type: "TEXT", nullable: true),
                    SettingAlias = table.Column<string>(type: "TEXT", nullable: true),
                    Value = table.Column<string>(type: "TEXT", nullable: true)
                },
                constraints: table => table.PrimaryKey("PK_KeyValueSetting", x => x.Id));
        }

        /// <summary>
        /// With no foreign keys between the tables, they can be dropped in any order.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropTable(name: "Log");
            migrationBuilder.DropTable(name: "ExtensionInstance");
            migrationBuilder.DropTable(name: "KeyValueSetting");
        }
    }
}
